// Stand-in for the Unity engine (UnityEngine): the host's calls for what the physics and animation systems
// would report (collisions, triggers, animator states). Not Unity's code.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        // OnCollision<phase>(Collision) to both objects (and to a parent that holds their Rigidbody).
        public static void Collide(GameObject a, GameObject b, string phase = "Enter")
        {
            Vector3 mid = (a.transform.position + b.transform.position) * 0.5f;
            SendCollision(a, b, mid, "OnCollision" + phase);
            SendCollision(b, a, mid, "OnCollision" + phase);
        }

        static void SendCollision(GameObject self, GameObject other, Vector3 point, string message)
        {
            var c = new Collision
            {
                collider = other.GetComponent<Collider>(),
                gameObject = other,
                contacts = new[] { new ContactPoint { point = point, normal = (self.transform.position - other.transform.position).normalized } },
            };
            Deliver(self, message, c);
        }

        // OnTrigger<phase>(Collider) with the other's Collider, and OnTrigger<phase>2D when both have a Collider2D.
        public static void Trigger(GameObject a, GameObject b, string phase = "Enter")
        {
            SendTrigger(a, b, phase);
            SendTrigger(b, a, phase);
        }

        static void SendTrigger(GameObject self, GameObject other, string phase)
        {
            Collider theirs = other.GetComponent<Collider>();
            if (theirs != null) Deliver(self, "OnTrigger" + phase, theirs);
            Collider2D mine2 = self.GetComponent<Collider2D>(), theirs2 = other.GetComponent<Collider2D>();
            if (mine2 != null && theirs2 != null) self.SendMessage("OnTrigger" + phase + "2D", theirs2);
        }

        // To self, and to the object holding self's Rigidbody when that is another one.
        static void Deliver(GameObject self, string message, object arg)
        {
            Collider mine = self.GetComponent<Collider>();
            Rigidbody body = mine != null ? mine.attachedRigidbody : self.GetComponent<Rigidbody>();
            self.SendMessage(message, arg);
            if (body != null && body.gameObject != self) body.gameObject.SendMessage(message, arg);
        }

        public static void SetAnimatorState(Animator a, int layer, string stateName, float normalizedTime = 0)
            => a.SetState(layer, stateName, Animator.StringToHash(stateName), normalizedTime);
    }
}
