/*
 * Shows a competitor's score as up to four stars. SetStar lights them at once, while InitStar
 * keeps the count with all stars dark so that PlayStar can reveal them one by one.
 */
using ZenmeNia;
using System.Collections;
using UnityEngine;

public class CompetitorStar : MonoBehaviour //选手星星
{
    [HideInInspector]
    public int star;
    [SerializeField]
    private CompetitorStarItem[] starArray;    //星星数组

    public void SetStar(int starCount)//设置分数
    {
        star = starCount;
        // starArray needs at least four entries. For example, a starCount of 2 selects items 0 and
        // 1 and leaves 2 and 3 as outlines.
        for (int index = 3; index >= 0; index--)
        {
            //由大到小开始星星设置
            starArray[index].SetSelected(index < starCount);
        }
    }

    public void InitStar(int starCount)//设置分数
    {
        star = starCount;
        for (int index = 0; index < 4; index++)
        {
            starArray[index].SetSelected(false);
        }
    }

    public IEnumerator PlayStar()
    {
        yield return new WaitForSeconds(0.1f);
        int index = 0;
        // Total time is 0.1 + 0.1 × star + 0.3 seconds, so 3 stars take 0.7 s.
        while (index < star)
        {
            TallenorAudio.PlaySound("button_click_04", false);
            starArray[index].Play();//从左边开始播放出星星
            yield return new WaitForSeconds(0.1f);
            index++;
        }
        yield return new WaitForSeconds(0.3f);
    }
}
