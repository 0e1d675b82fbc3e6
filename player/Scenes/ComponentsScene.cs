/*
 * Builds one small test object per minor component (particle fixes, render and sorting layers,
 * inspector help, rotation, the koala and a sample behaviour) and a bot set-up. Every object comes
 * from SceneRegistry.Make, so a path used twice returns the same object, and children can be made
 * before their parents are configured.
 */
using UnityEngine;

namespace Player
{
    /// <summary>One object per small component (effects, sorting layers, samples) and the sample bot with its feet, hand and a cat.</summary>
    public static class ComponentsScene
    {
        [Scene("Components")]
        public static void Build(string sceneName)
        {
            // The child is made first, so the object already has a child when
            // CFX_AutodestructWhenNoChildren is added.
            SceneRegistry.Make("/CFX_Autodestruct/spark");
            SceneRegistry.Make("/CFX_Autodestruct").AddComponent<CFX_AutodestructWhenNoChildren>();

            // Both the root and its child get a ParticleSystem before CFX_ShurikenThreadFix is
            // added to the root.
            SceneRegistry.Make("/CFX_ShurikenFix").AddComponent<ParticleSystem>();
            SceneRegistry.Make("/CFX_ShurikenFix/sparks").AddComponent<ParticleSystem>();
            SceneRegistry.Make("/CFX_ShurikenFix").AddComponent<CFX_ShurikenThreadFix>();

            CFX_InspectorHelp help = SceneRegistry.Make("/CFX_Help").AddComponent<CFX_InspectorHelp>();
            help.Locked = true;
            help.Title = "Help";
            help.HelpText = "Unlock editing";

            SceneRegistry.Make("/AutoRotate").AddComponent<MC_AutoRotate>().rotation = new Vector3(0, 90, 0);
            SceneRegistry.Sprite("/Layer15").AddComponent<RenderLayer15>();
            SceneRegistry.Sprite("/Layer16").AddComponent<RenderLayer16>();
            SceneRegistry.Sprite("/Layer17").AddComponent<RenderLayer17>();
            SceneRegistry.Sprite("/SortingLayer").AddComponent<SetRenderSortingLayer>().sortingLayer = 5;
            GameObject particles = SceneRegistry.Make("/Particles");
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<ParticleSystemRenderer>();
            particles.AddComponent<ParticleRenderLayer>();
            SceneRegistry.Sprite("/Background").AddComponent<backgroundSortingLayer>();
            SceneRegistry.Sprite("/Foreground").AddComponent<foregroundSortingLayer>();
            SceneRegistry.Make("/Koala").AddComponent<Animator>();
            // Make finds the existing /Koala, so the controller goes on the same object as the
            // Animator.
            SceneRegistry.Make("/Koala").AddComponent<KoalaController>();
            SceneRegistry.Make("/NewBehaviour").AddComponent<NewBehaviourScript>();

            // The bot's tagged feet and hand are made first; the later Make("/Bot") returns that
            // same root.
            SceneRegistry.Make("/Bot/feet").tag = "FeetCollider";
            SceneRegistry.Make("/Bot/hand").tag = "hand";
            GameObject cat = SceneRegistry.Make("/cat");
            cat.tag = "Trow";
            // The cat sits one unit to the right of the origin, with physics and a collider and
            // the tag "Trow".
            cat.transform.position = new Vector3(1, 0, 0);
            cat.AddComponent<Rigidbody>();
            cat.AddComponent<BoxCollider>();
            GameObject bot = SceneRegistry.Make("/Bot");
            bot.AddComponent<Rigidbody>();
            bot.AddComponent<Animator>();
            bot.AddComponent<CapsuleCollider>();
            // The bot starts with isGrounded set to true, alongside its Rigidbody, Animator and
            // CapsuleCollider.
            bot.AddComponent<BotControlScript>().isGrounded = true;
        }
    }
}
