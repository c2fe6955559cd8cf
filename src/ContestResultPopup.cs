/*
 * A popup for a new season or for game over, each opened by name without a mask by its static
 * creator. On start it writes the current season number into the text if one is assigned. Closing
 * always goes on to the map scene.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

using Game.GLD;

public class ContestResultPopup : TallenorGenericPopupBase {
    [Inject]
    public GLDControl m_GLDControl { get; set; }

    [SerializeField]
    Text m_TextSeason;

    public static void CreateNewSeason() {
        TallenorMainController.ShowPopup("contest_popup_newseason", TabTale.IModalMaskType.NonMasked, Game.TallenorAudioID.None);
    }

    public static void CreateGameOver() {
        TallenorMainController.ShowPopup("contest_popup_gameover", TabTale.IModalMaskType.NonMasked, Game.TallenorAudioID.None);
    }

    protected override void Start() {
        base.Start();
        if (m_TextSeason != null) {
            m_TextSeason.text = m_GLDControl.LevelUnit.CurrSeason.ToString();
        }
    }

    protected override void ClosePopup() {
        base.ClosePopup();
        // The base close runs first, and the map scene is entered after it.
        TallenorMainController.EnterScene(Game.TallenorSceneID.Map);
    }
}
