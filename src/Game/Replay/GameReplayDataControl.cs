/*
 * Tracks which replay sits in the middle of a three-slot carousel. showIndex wraps over the view
 * slots 0 to 2, and leftIndex/rightIndex give its neighbours cyclically. showID indexes the replay
 * list; its neighbour data does not wrap and is null at either end. The view moves both values
 * together on each slide.
 */
using System.Collections.Generic;
using Game.Contest;

namespace Game.Replay
{
	public class GameReplayDataControl
	{
		private List<ContestReplayItemData> m_ReplayData;

		private int m_ShowIndex;

		private int m_ShowID = 1;

		private int m_IndexCount = 3;

		public int leftIndex
		{
			get
			{
				int index = m_ShowIndex - 1;
				if (index < 0)
				{
					index = m_IndexCount - 1;
				}
				return index;
			}
		}

		public int rightIndex
		{
			get
			{
				int index = m_ShowIndex + 1;
				if (index > m_IndexCount - 1)
				{
					index = 0;
				}
				return index;
			}
		}

		public int showIndex
		{
			get
			{
				return m_ShowIndex;
			}
			set
			{
				m_ShowIndex = value;
				if (m_ShowIndex >= m_IndexCount)
				{
					m_ShowIndex = 0;
				}
				else if (m_ShowIndex < 0)
				{
					m_ShowIndex = m_IndexCount - 1;
				}
			}
		}

		public int showID
		{
			get
			{
				return m_ShowID;
			}
			set
			{
				// Wraps around. With 3 replays, setting 3 gives 0 and setting -1 gives 2.
				m_ShowID = value;
				if (m_ShowID >= m_ReplayData.Count)
				{
					m_ShowID = 0;
				}
				else if (m_ShowID < 0)
				{
					m_ShowID = m_ReplayData.Count - 1;
				}
			}
		}

		public ContestReplayItemData leftData
		{
			get
			{
				if (m_ReplayData.Count <= 1)
				{
					return null;
				}
				int id = m_ShowID - 1;
				if (id < 0)
				{
					return null;
				}
				return m_ReplayData[id];
			}
		}

		public ContestReplayItemData rightData
		{
			get
			{
				if (m_ReplayData.Count <= 1)
				{
					return null;
				}
				int id = m_ShowID + 1;
				if (id >= m_ReplayData.Count)
				{
					return null;
				}
				return m_ReplayData[id];
			}
		}

		public ContestReplayItemData middleData
		{
			get
			{
				if (m_ReplayData.Count == 0)
				{
					return null;
				}
				return m_ReplayData[m_ShowID];
			}
		}

		public bool RightEnable
		{
			get
			{
				if (m_ReplayData.Count == 0)
				{
					return false;
				}
				return showID != m_ReplayData.Count - 1;
			}
		}

		public bool LeftEnable
		{
			get
			{
				if (m_ReplayData.Count == 0)
				{
					return false;
				}
				return showID != 0;
			}
		}

		public GameReplayDataControl(List<ContestReplayItemData> replayData)
		{
			m_ReplayData = replayData;
			// Starts on the last replay in the middle slot. With 5 replays, showID is 4, rightData
			// is null and RightEnable is false.
			m_ShowID = replayData.Count - 1;
			m_ShowIndex = 1;
		}
	}
}
