/*
 * Contract for objects that draw debug gizmos through a parameterless callback.
 */
namespace GameCore
{
    interface IDrawableGizmo
    {
        void OnDrawGizmos();
    }
}
