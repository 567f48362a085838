/*
 * Holds a start frame and a growable list of integer action entries.
 */
namespace DragonBones
{
    internal class ActionFrame
    {
        public int frameStart;
        public readonly System.Collections.Generic.List<int> actions = new System.Collections.Generic.List<int>();
    }
}
