/*
 * Keeps the player's contest progress between scenes: whether the last contest failed, whether the
 * first failure has been handled, which mode comes next, and which tutorial steps have already
 * been shown. Init resets the flags. InitStepList is the only code that creates the two
 * played-step lists, so it must run before any AddPlayedStep or IsStepPlayed call.
 */
using System.Collections.Generic;
using Game.GLD;
using UnityEngine;


public class ContestSaveData
{
    public bool showRank;
    public bool contestFiled;
    public bool contestFiled_first;
    public int eliminationIndex;
    public ContestMode contestMode;

    public List<string> stepPlayedList; // step已经展示过
    public List<int> stepIndexPlayedList; // step已经展示过

    public bool IsHighDevice;
    public bool IsDeviceInit;


    /// <summary>
    /// Resets the flags to a fresh contest. It leaves both step lists as they are.
    /// </summary>
    public void Init()
    {
        showRank = false;
        contestFiled = false;
        contestFiled_first = false;
        showRank = false;
        IsHighDevice = true;
        IsDeviceInit = false;
        // The elimination index starts at -1.
        eliminationIndex = -1;
        contestMode = ContestMode.Contest;
    }

    public void InitStepList()
    {
        stepPlayedList = new List<string>();
        stepIndexPlayedList = new List<int>();
    }

    public bool IsContestFailed { get { return contestFiled; } }
    public void SetContestFailed(bool fail) { contestFiled = fail; }

    /// <summary>
    /// True once a contest has failed and SetFirstFailedFinished has not yet run. It goes back to
    /// true only after Init clears contestFiled_first and a new failure is recorded.
    /// </summary>
    public bool IsInFirstFailed { get { return contestFiled && !contestFiled_first; } }
    public void SetFirstFailedFinished() { contestFiled_first = true; }


    /// <summary>
    /// Adds the key only if it is not already there, so each key appears once in the list.
    /// </summary>
    public void AddPlayedStep(string key)
    {
        if (stepPlayedList.Contains(key))
        {
            return;
        }
        stepPlayedList.Add(key);
    }

    public void AddPlayedStep(int index)
    {
        if (stepIndexPlayedList.Contains(index))
        {
            return;
        }
        stepIndexPlayedList.Add(index);
    }

    public bool IsStepPlayed(string key)
    {
        return stepPlayedList.Contains(key);
    }
    public bool IsStepPlayed(int index)
    {
        return stepIndexPlayedList.Contains(index);
    }
}
