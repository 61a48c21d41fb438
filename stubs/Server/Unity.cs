// Stands in for the three UnityEngine members that src/SaveVars.cs names (Vector2, Vector3,
// Debug.Log); the server itself uses none of them.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
    }

    public struct Vector3
    {
        public float x, y, z;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }
}
