using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// The menu character: a view carrying the Animator, dressed in one skin model at a time.
    /// </summary>
    public class CharSkin : BaseObj
    {
        [SerializeField] private Animator view;

        private GameObject model;

        public GameObject View => view.gameObject;
        public Animator Animator => view;

        public void SetSkin(string skin)
        {
            if (model != null)
                Destroy(model);

            model = Instantiate(Resources.Load<GameObject>("Skins/" + skin), view.transform);
            model.name = skin;
        }

        public void SetAndPlayEmodji(string emodji)
        {
            view.SetBool("Emodji", true);
            view.SetTrigger(emodji);
        }

        public void SetCancelEmodjiTrigger()
        {
            view.SetBool("Emodji", false);
            view.SetTrigger("CancelEmodji");
        }
    }
}
