using UnityEngine;
using ZenmeNia;
using TabTale;
using System.Collections;
using System.Collections.Generic;
using Game.GLD;

namespace Game.Contest
{
	/// <summary>
	/// Demo scene: creates the main character and plays the configured dance steps.
	/// </summary>
	public class DrawDemo:GameView
	{
		[SerializeField]
		private ContestType m_Type;
		[SerializeField]
		private List<int> m_StepList;

		[Inject]
		public ContestData m_ContestData{ set; get; }

		[Inject]
		public ZenmeNia.TallenorRoleControl RoleControl { get; set; }

		protected override void Start ()
		{
			base.Start ();
			StartCoroutine (Play ());
		}

		private IEnumerator Play(){
			// Waits two frames so injected services and other views finish starting before the
			// role is created.
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			RoleControl.CurRole = RoleControl.GetOrCreateMainRole ("tallenor", "Tallenor", true);
			RoleControl.CurRole.gameObject.SetActive (true);
			ContestStepConfigData configData = new ContestStepConfigData ();
			List<ContestStepData> List = new List<ContestStepData> ();
			// Step data is built from this object's type and step list, which must be valid ids
			// for that contest type.
			for (int i = 0; i < m_StepList.Count; i++) {
				List.Add (configData.GetStepData (m_Type, m_StepList [i]));
			}
			m_ContestData.contestType = m_Type;
			m_ContestData.stepDataList = List;
			// DanceControl reads the contest data set above, so it must be filled before Play.
			DanceControl m_DanceControl=GetComponent<DanceControl>();
			m_DanceControl.gameObject.SetActive (true);
			m_DanceControl.Init ();
			m_DanceControl.AddClipEvent ();
			m_DanceControl.Play ();
		}
	}
}
