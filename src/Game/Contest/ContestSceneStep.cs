namespace Game.Contest{
	using UnityEngine;
	
	
    /// <summary>
    /// Null (0) means no result yet. The others run 1 to 7 in declaration order.
    /// </summary>
    public enum ContestSceneStep
    {
        Null = 0,      //未出结果
        Competitor,    //选竞赛员
        SelectType,    //选种类
        SelectStep,    //选步骤
        Admission,     //资格
        ScreenShot,    //截图页面
        Dance,         //跳舞
        Rater          //评分
    }
}
