// Stand-in for the publisher SDK's rate-us service: it asks while active (kept in PlayerPrefs); rating only logs that the store page opens.
using UnityEngine;

namespace TabTale
{
    public enum RateUsDialogResult
    {
        Close,
        Rate,
    }

    public interface IRateUsService
    {
    }

    public class RateUsService : IRateUsService
    {
        private const string ActiveKey = "rateus_active";

        public bool ShouldShowRateUs()
        {
            return PlayerPrefs.GetInt(ActiveKey, 1) == 1;
        }

        public void SetActive(bool active)
        {
            PlayerPrefs.SetInt(ActiveKey, active ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>The player's answer; Rate opens the store page.</summary>
        public void DialogResultEvent(RateUsDialogResult result, bool askStatus)
        {
            if (result == RateUsDialogResult.Rate)
            {
                Host.Output("[rateus] store page opened");
            }
        }
    }
}
