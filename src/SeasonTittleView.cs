/*
 * Shows the current season number in the title. The Chinese title is used for either Chinese
 * language setting, and the English title otherwise. The chosen title's parent object is turned on
 * and the other one's is turned off.
 */
using Game.GLD;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using ZenmeNia.Localization;
using TabTale;

public class SeasonTittleView : GameView
{

    [SerializeField]
    private Text m_TextTittle_EN = null;   // Season Text
    [SerializeField]
    private Text m_TextTittle_CN = null;   // Season Text

    [Inject]
    public Game.GLD.GLDControl m_GLDControl { get; set; }      // GLD kernel

    protected override void Start()
    {
        base.Start();
       
        // Get Data.................
        int seasonTier = m_GLDControl.LevelUnit.CurrSeason;

        // show Tittle
        if(TallenorLanguageSetting.Language == Game.TallenorLanguage.ChineseSimplified || TallenorLanguageSetting.Language == Game.TallenorLanguage.ChineseTraditional)
        {
            // The season number is written as plain digits in both languages.
            m_TextTittle_CN.text = seasonTier.ToString();
            m_TextTittle_CN.transform.parent.gameObject.SetActive(true);
            m_TextTittle_EN.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            m_TextTittle_EN.text = seasonTier.ToString();
            m_TextTittle_EN.transform.parent.gameObject.SetActive(true);
            m_TextTittle_CN.transform.parent.gameObject.SetActive(false);
        }
    }
}
