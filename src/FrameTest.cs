/*
 * Each HideOrShow call sets every listed object active or inactive and shows the applied state as
 * text; the first call hides them.
 */
using UnityEngine;
using UnityEngine.UI;
public class FrameTest : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _targetObj;
    [SerializeField]
    private Text _ObjState;

    private bool _isShow = false;
    public void HideOrShow()
    {
        for (int i = 0; i < _targetObj.Length; i++)
        {
            _targetObj[i].SetActive(_isShow);
        }
        _ObjState.text = _isShow ? "true" : "false";
        _isShow = !_isShow;
    }
}
