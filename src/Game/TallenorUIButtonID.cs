/*
 * Button ids grouped in numbered blocks (Popup from 100, Map from 200, Dressup from 210, CoverPage
 * from 220); members without a value continue from the previous one.
 */
namespace Game
{
    using ZenmeNia;

    public enum TallenorUIButtonID
    {
        None,

        Common_Back,
        Common_Ok,
        Common_Complete,
        Common_Next,

        Popup_Close = 100,
        Popop_Name_Save,
        Popup_SpecialOffer_GetNow,


        #region ------Map------

        Map_Styling_Back = 200,
        Map_Styling_Complete,

        Map_Contest_Ok,
        Map_Contest_FullVersion,

        /// <summary>
        /// No member takes 204: Map_Contest_FullVersion ends at 203 and Map_Store is pinned to 205.
        /// </summary>
        Map_Store = 205,
        Map_Avatar = 206,
        Map_SpecialOffer = 207,

        #endregion

        #region ------Dressup------

        Dressup_PanelCategory = 210,
        Dressup_PanelItem,
        Dressup_IntroPopup_Close,

        #endregion

        #region ------CoverPage------

        CoverPage_Start = 220,
        CoverPage_Store,
        CoverPage_Intro
        #endregion
    }

}
