/*
 * Animates a loading bar from a start fill to an end fill over a set time, keeping a percentage
 * label and a bar marker in step, then runs an optional callback. When auto-loading, it starts
 * itself in Start and stays alive afterwards. Otherwise a caller runs TransitionIn and the object
 * destroys itself when the transition is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStartLoadingEffect : MonoBehaviour
{
    #region Serialize Variable

    [SerializeField]
    private Image _fillImage = null;
    [SerializeField]
    private Text _loadingValueText = null;
    [SerializeField]
    private Image _barImage = null;
    [SerializeField]
    private float _loadingStartValue = 0f;
    [SerializeField]
    private float _loadingEndtValue = 1f;
    [SerializeField]
    private float _pTime = 1f;
    [SerializeField]
    private bool _autoLoading = false;

    #endregion

    private void Start()
    {
        if (!_autoLoading) { return; }

        StartCoroutine(TransitionIn());
    }

    #region Public Function
    public IEnumerator TransitionIn(System.Action endAction = null)
    {
        _fillImage.fillAmount = _loadingStartValue;
        // The cast truncates the percentage, so a fill of 0.457 shows 45%.
        _loadingValueText.text = string.Format("{0}%",(int)(_fillImage.fillAmount * 100));
        LeanTween.value(this.gameObject, (value) =>
        {
            _fillImage.fillAmount = value;
            _loadingValueText.text = string.Format("{0}%",(int)(_fillImage.fillAmount * 100));
            // Both positions map the value linearly: the label moves from x = -250 to 0 and the
            // marker from -250 to 250. At 0.5 they sit at -125 and 0.
            _loadingValueText.transform.localPosition = new Vector3(value * 250 - 250, 6, 0);
            _barImage.transform.localPosition = new Vector3(value * 500 - 250, 6, 0);
        }, _loadingStartValue, _loadingEndtValue, _pTime);
        yield return new WaitForSeconds(_pTime);
        if (endAction != null) { endAction(); }
        if (_autoLoading) { yield break; }

        DestroyLoading();
    }
    #endregion

    #region Private Function
    private void DestroyLoading()
    {
        Destroy(this.gameObject);
    }
    #endregion
}
