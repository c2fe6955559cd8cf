/*
 * At Start, builds the test UI with one toggle button per model.
 */
using ZenmeNia;
using UnityEngine;

public class TestStageModel : MonoBehaviour
{
    [SerializeField]
    GameObject[] m_ModelArray;
    [SerializeField]
    TestStageUI m_StageUIPrefabs;

    void Start()
    {
        TestStageUI.Create(m_ModelArray, m_StageUIPrefabs);
    }
}
