/*
 * Creates the test panel under the main UI canvas. Init adds one toggle button under
 * m_ButtonParent for each non-null model.
 */
using ZenmeNia;
using Game.Contest;
using UnityEngine;

public class TestStageUI : MonoBehaviour
{
    [SerializeField]
    private Transform m_ButtonParent;
    [SerializeField]
    TestStageButton m_ButtonPrefabs;
    public static TestStageUI Create(GameObject[] models,TestStageUI prefabs)
    {
        var stageUI = Instantiate(prefabs, TallenorMainController.Canvas_UI.transform);
        stageUI.Init(models);
        return stageUI;
    }

    public void Init(GameObject[] models)
    {
        foreach (var model in models)
        {
            // Null entries are skipped, so the button count can be less than the array length.
            if (model == null)
                continue;
            TestStageButton.Create(model, m_ButtonPrefabs, m_ButtonParent);
        }
    }
}
