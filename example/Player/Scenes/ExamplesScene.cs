/*
 * Builds the tween examples scene under one Examples root. A Basics component is handed two cube
 * transforms and a Sequences component a third. The cubes sit on the x axis at -3, -1 and 1, and
 * the root is activated once all references are set.
 */
using Sylvan.Examples;
using UnityEngine;
using static RobinHood.Player.Scenes.SceneBuilder;

namespace RobinHood.Player.Scenes
{
    /// <summary>The tween examples: two cubes for Basics, one target for Sequences.</summary>
    public static class ExamplesScene
    {
        public static void Build()
        {
            GameObject root = Root("Examples");
            var basics = Child("Basics", root).AddComponent<Basics>();
            basics.cubeA = Cube("CubeA", root, new Vector3(-3, 0, 0));
            basics.cubeB = Cube("CubeB", root, new Vector3(-1, 0, 0));
            var sequences = Child("Sequences", root).AddComponent<Sequences>();
            sequences.target = Cube("Target", root, new Vector3(1, 0, 0));
            Activate(root);
        }

        /// <summary>
        /// Makes a child sprite using the cube sprite, placed at a world position, and returns its
        /// Transform, which is the type the example components' fields hold.
        /// </summary>
        private static Transform Cube(string name, GameObject parent, Vector3 position)
        {
            GameObject cube = Child(name, parent);
            cube.transform.position = position;
            cube.AddComponent<SpriteRenderer>().sprite = Sprite("cube");
            return cube.transform;
        }
    }
}
