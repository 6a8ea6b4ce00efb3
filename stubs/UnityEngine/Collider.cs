// Stands in for Unity's BoxCollider (a DragBehaviour requires one); no physics is simulated.
namespace UnityEngine
{
    public class BoxCollider : Component
    {
    }
}
