using System;

namespace Player
{
    /// <summary>Marks a static Build(string sceneName) method as the builder of a scene ("*": any level scene).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class SceneAttribute : Attribute
    {
        public string Name { get; }
        public SceneAttribute(string name) { Name = name; }
    }
}
