/*
 * Demo view that waits for two end-of-frame points, then creates and shows the main role, builds
 * the contest step list from the serialized contest type and step numbers, and writes both into
 * the injected ContestData. It then starts the DanceControl on the same object, calling Init,
 * AddClipEvent and Play in that order.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;
using System.Collections;
using System.Collections.Generic;
using Game.GLD;

namespace Game.Contest
{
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
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();
			RoleControl.CurRole = RoleControl.GetOrCreateMainRole ("tallenor", "Tallenor", true);
			RoleControl.CurRole.gameObject.SetActive (true);
			ContestStepConfigData configData = new ContestStepConfigData ();
			List<ContestStepData> stepDataList = new List<ContestStepData> ();
			// One step entry is looked up per serialized number, in list order, so an empty
			// m_StepList leaves the contest with no steps.
			for (int i = 0; i < m_StepList.Count; i++) {
				stepDataList.Add (configData.GetStepData (m_Type, m_StepList [i]));
			}
			m_ContestData.contestType = m_Type;
			m_ContestData.stepDataList = stepDataList;
			DanceControl danceControl=GetComponent<DanceControl>();
			danceControl.gameObject.SetActive (true);
			danceControl.Init ();
			danceControl.AddClipEvent ();
			danceControl.Play ();
		}
	}
}
