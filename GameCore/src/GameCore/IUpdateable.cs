/*
 * Contract for objects advanced by a parameterless Update method.
 */
namespace GameCore
{
    interface IUpdateable
    {
        void Update();
    }
}
