/*
 * Screen base class: Activate shows the object and then calls OnShow, while Deactivate only hides
 * it. SetEnabled picks between the two, so OnShow runs on every show and never on a hide.
 */
namespace Battle_Royale
{
    public class BaseUI : BaseObj
    {
        public void Activate()
        {
            gameObject.SetActive(true);
            OnShow();
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void SetEnabled(bool val)
        {
            if (val)
                Activate();
            else
                Deactivate();
        }

        protected virtual void OnShow() { }
    }
}
