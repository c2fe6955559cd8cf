/*
 * A rank category tab button. A click reports its configured state through OnCategoryClick, and
 * SetSelcted/SetUnSelected swap which of its two text objects is visible.
 */
using System;
using ZenmeNia;
using UnityEngine;

namespace Game
{
	public class GameRankTypeButton : TallenorUINormalButton
	{
		[SerializeField]
		private GameObject m_TextSelcted;

		[SerializeField]
		private GameObject m_TextUnslected;

		[SerializeField]
		private RankVideoPopup.State m_State;

		public Action<RankVideoPopup.State> OnCategoryClick;

		protected override void OnClick()
		{
			base.OnClick();
			if (OnCategoryClick != null)
			{
				OnCategoryClick(m_State);
			}
		}

		public void SetSelcted()
		{
			m_TextSelcted.SetActive(value: true);
			m_TextUnslected.SetActive(value: false);
		}

		public void SetUnSelected()
		{
			m_TextSelcted.SetActive(value: false);
			m_TextUnslected.SetActive(value: true);
		}
	}
}
