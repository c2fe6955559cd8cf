using UnityEngine;
using ZenmeNia;
using TabTale;

namespace Game.CoverShoot
{
	/// <summary>
	/// Training: after a 1.3 s delay the role is set back to idle.
	/// </summary>
	public class CSReplayControl : GameView 
	{

		[Inject]
		public TallenorRoleControl RoleControl { get; set; }

		protected override void Start ()
		{
			base.Start ();

			LeanTween.delayedCall(1.3f,()=>{
				RoleControl.CurRole.PlayAction(CCRoleMotion.IDLE);
			});
		}
	}
}
