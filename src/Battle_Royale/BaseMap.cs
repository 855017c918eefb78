/*
 * Map base class: Load and Unload only forward to the OnLoad and OnUnload hooks each map must
 * supply.
 */
namespace Battle_Royale
{
    public abstract class BaseMap : BaseObj
    {
        public void Load()
        {
            OnLoad();
        }

        public void Unload()
        {
            OnUnload();
        }

        protected abstract void OnLoad();

        protected abstract void OnUnload();
    }
}
