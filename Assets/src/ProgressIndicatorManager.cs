/*
 * Turns progress reports from anywhere in the game, each keyed by any object, into one blocking
 * progress dialog. Signal handlers registered in Awake add, update or remove ProgressData entries
 * under a static lock. They then recompute averages over all entries and over the blocking ones,
 * and show, update or close the dialog. The dialog exists only while at least one entry is
 * blocking.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using NortaTec.Core.Signals;
using UnityEngine;
using System.Collections.Generic;
using Assets.ViewModels.Interfaces;

public class ProgressIndicatorManager : MonoBehaviour
{
    private static readonly object Lock = new object();

    private ProgressDialogViewModel m_progressViewModel;
    /// <summary>
    /// Holds one entry per caller key. A key first seen through ReportProgress is non-blocking
    /// until it is marked otherwise.
    /// </summary>
    private Dictionary<object, ProgressData> m_progressDatas = new Dictionary<object, ProgressData>();

    private float m_overallProgress;
    private float m_blockingProgress;
    private int m_blockingCount;

    private string m_title;

    private void Awake()
    {
        ProgressIndicatorSignals.ReportProgress.AddListener(ReportProgressHandler);
        ProgressIndicatorSignals.CompleteProgress.AddListener(CompleteProgressHandler);
        ProgressIndicatorSignals.SetBlockingProgress.AddListener(SetBlockingProgresHandler);
        ProgressIndicatorSignals.SetBlockingMinimalProgress.AddListener(SetBlockingMinimalProgressHandler);
        ProgressIndicatorSignals.SetTitle.AddListener(SetTitleHandler);
        ProgressIndicatorSignals.SetNonBlockingProgress.AddListener(SetNonBlockingProgressHandler);
    }

    private void ReportProgressHandler(object key, float progress)
    {
        ProgressData data = GetOrAddProgressData(key);
        data.Progress = progress;
        CalculateOverallProgress();
        UpdateProgressDialog();
    }

    private void CompleteProgressHandler(object key)
    {
        lock (Lock)
        {
            // Removing an unknown key does nothing, but the totals are still recomputed and the
            // dialog refreshed.
            m_progressDatas.Remove(key);
        }
        CalculateOverallProgress();
        UpdateProgressDialog();
    }

    /// <summary>
    /// Handled exactly like SetBlockingProgress; no separate minimal form of the dialog is made.
    /// </summary>
    private void SetBlockingMinimalProgressHandler(object key)
    {
        SetBlockingProgresHandler(key);
    }

    private void SetBlockingProgresHandler(object key)
    {
        ProgressData data = GetOrAddProgressData(key);
        data.IsBlocking = true;
        CalculateOverallProgress();
        UpdateProgressDialog();
    }

    private void SetNonBlockingProgressHandler(object key)
    {
        ProgressData data = GetOrAddProgressData(key);
        data.IsBlocking = false;
        CalculateOverallProgress();
        UpdateProgressDialog();
    }

    private void SetTitleHandler(string title)
    {
        // The title is kept so that a dialog created later starts with the latest one.
        m_title = title;
        if (m_progressViewModel != null)
        {
            m_progressViewModel.UpdateTitle(m_title);
        }
    }

    private ProgressData GetOrAddProgressData(object key)
    {
        ProgressData data;
        lock (Lock)
        {
            if (!m_progressDatas.TryGetValue(key, out data))
            {
                data = new ProgressData() {Key = key};
                m_progressDatas.Add(key, data);
            }
        }
        return data;
    }

    /// <summary>
    /// Example: entries A (blocking, 0.2), B (blocking, 0.6) and C (non-blocking, 1.0) give overall
    /// 1.8 / 3 = 0.6, blocking 0.8 / 2 = 0.4 and a blocking count of 2. With no blocking entries
    /// the blocking value is set to 1.0.
    /// </summary>
    private void CalculateOverallProgress()
    {
        lock (Lock)
        {
            m_overallProgress = 0;
            m_blockingProgress = 0;
            m_blockingCount = 0;
            foreach (ProgressData data in m_progressDatas.Values)
            {
                m_overallProgress += data.Progress;

                if (data.IsBlocking)
                {
                    m_blockingProgress += data.Progress;
                    m_blockingCount++;
                }
            }

            m_overallProgress /= m_progressDatas.Count;

            if (m_blockingCount > 0)
            {
                m_blockingProgress /= m_blockingCount;
            }
            else
            {
                m_blockingProgress = 1.0f;
            }
        }
    }

    /// <summary>
    /// The first blocking entry creates the dialog and shows it through ShowDialogAdv, and later
    /// changes only update its progress. Once no entry is blocking, the dialog is completed and
    /// dropped, so the next blocking entry creates a fresh one.
    /// </summary>
    private void UpdateProgressDialog()
    {
        if (m_blockingCount > 0)
        {
            if (m_progressViewModel == null)
            {
                m_progressViewModel = new ProgressDialogViewModel(m_title, m_blockingProgress);

                ViewSignals.ShowDialogAdv.Dispatch(m_progressViewModel, 0.0f);
            }
            else
            {
                m_progressViewModel.UpdateProgress(m_blockingProgress);
            }
        }
        else if (m_progressViewModel != null)
        {
            m_progressViewModel.Complete();
            m_progressViewModel = null;
        }
    }
}

/// <summary>
/// Holds one caller's state. Progress is summed and averaged exactly as given, with no clamping.
/// </summary>
public class ProgressData
{
    public object Key;
    public bool IsBlocking;
    public float Progress;
}
