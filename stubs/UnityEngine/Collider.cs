// Stands in for Unity's Collider and BoxCollider (a DragBehaviour requires one); no physics is simulated.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }
}
