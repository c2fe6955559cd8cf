/*
 * Animation ids: None is 0 and the rest count up from 1 in declared order, so DIY_Dialog002 is 6.
 */
namespace Game.AnimatorState
{
	using UnityEngine;
	
	
    public enum DIYAnimID
    {
        None = 0,
        DIY_Init,
        DIY_Final,
        DIY_Clap,
        DIY_Praise,
        DIY_Dialog001,
        DIY_Dialog002,
    }
}
