using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    /// <summary>
    /// Hack progress overlay. It fills a bar over the given time and shows a fail animation for one
    /// second on failure. Then it resets and calls back.
    /// </summary>
    public class UIMenuHack : BaseUI
    {   
        [SerializeField] private Image _progress;
        [SerializeField] private Transform _animatorFail;
        [SerializeField] private Animator _animatorProcess;

        private Coroutine _current;

        public void StartHack(bool isSuccess, float time, System.Action animationDone)
        {
           // A hack still running is stopped first, without its callback.
           ResetHack();
           _current = StartCoroutine(ProcessHack(isSuccess, time, animationDone));
        }

        protected override void OnSpawn()
        {
            Reset();
        }

        public void InitLocalization()
        {

        }

        private IEnumerator ProcessHack(bool isSuccess, float duration, System.Action animationDone)
        {
            if (_animatorFail != null)
            {
                _animatorFail.gameObject.SetActive(false);
            }

            if (_animatorProcess != null)
            {
                _animatorProcess.enabled = true;
            }

            float startTime = Time.time;
            float fraction = 0;
            while(fraction < 1)
			{
                // Fraction of time elapsed: with duration 4 and 2 seconds gone, fraction is 0.5.
                // On the last frame it can pass 1, and fillAmount clamps that to 1.
                fraction = (Time.time - startTime) / duration ;

                if(_progress != null)
				{
                    _progress.fillAmount = fraction;
				}

                yield return null;
			}

            if(isSuccess == false)
			{
                if (_animatorFail != null)
                {
                    _animatorFail.gameObject.SetActive(true);
                }

                // On failure the fail animation stays up for one second before the reset and the
                // callback.
                yield return new WaitForSeconds(1f);

                if (_animatorFail != null)
                {
                    _animatorFail.gameObject.SetActive(false);
                }
            }

            // Reset runs before the callback, so the overlay is cleared when the caller takes
            // over.
            Reset();
            // Cleared before the callback, so a hack the callback starts keeps its handle.
            _current = null;

            if (animationDone != null)
                animationDone();
        }

        /// <summary>
        /// Unlike ProcessHack this has no null checks, so all three references must be assigned.
        /// </summary>
        private void Reset()
        {
            _progress.fillAmount = 0f;
            _animatorFail.gameObject.SetActive(false);
            _animatorProcess.enabled = false;
        }

        /// <summary>
        /// Does nothing when no hack is running; a stopped hack never calls its callback.
        /// </summary>
        public void ResetHack()
        {
            if(_current != null)
            {
                StopCoroutine(_current);
                Reset();
            }
        }
    }
}
