/*
 * Gives game data loading a state-machine component that keeps a load state, an asset list and a
 * downloader for other code to set and read. It also keeps a list of listeners. The Dispatch
 * methods forward progress and completion to every registered listener, iterating over a copy of
 * the list.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
public interface ICpGameDataLoadListener
{

	// 進捗表示
	void OnProgress( object sender, int count, int rmax, CpGameDataLoadBase.LOAD_STATE ls );

    // 現在進行中の操作の進捗表示
    void OnSingleProgress(object sender, double per, SELLEVIK.Chopin.CpGameDataLoadBase.LOAD_STATE ls);

	//　完了表示
	void OnComplete( object sender, CpGameDataLoadBase.RESULT_TYPE result );
}

public class CpGameDataLoadBase : CpStateMachineBehaviourBase
{
	/// <summary>
	/// Nothing to prepare; returning true lets the state machine proceed.
	/// </summary>
	override protected bool SetupEnvironment()
	{
		return true;
	}

	public enum LOAD_STATE
	{
		NONE,
		DOWNLOADING,
		DEPLOYING,
		CONNECTING
	}

    public enum RESULT_TYPE
    {
        SUCCESS,
        ERROR,
        CAPACITY_SHORTAGE_ERROR
    }

    protected List<ICpGameDataLoadListener> listener_list_ = new List<ICpGameDataLoadListener>();
	private LOAD_STATE load_state_ = LOAD_STATE.NONE;
	private List<AssetData> asset_data_list_ = null;
	private CpAssetDownloader downloader_ = null;

    public List<AssetData> AssetDataList { get { return asset_data_list_; } set { asset_data_list_ = value; } }
	public CpAssetDownloader Downloader { get { return downloader_; } set { downloader_ = value; } }

	public void AddListener(ICpGameDataLoadListener listener)
	{
		// Adding a listener that is already registered is ignored, so it is notified once per
		// dispatch.
		if (listener_list_.Contains(listener) )
		{
			return;	// もう既にあります・・・
		}
		listener_list_.Add(listener);
    }


    public void RemoveListener(ICpGameDataLoadListener listener)
    {
        // Removing a listener that was never added does nothing.
        listener_list_.Remove(listener);
    }

    /// <summary>
    /// This value is what DispatchProgress passes to OnProgress. DispatchSingleProgress uses its
    /// own ls argument instead.
    /// </summary>
    public void SetLoadState( LOAD_STATE state)
	{
		load_state_ = state;
    }

    public LOAD_STATE GetLoadState()
    {
        return load_state_;
    }

    public void DispatchProgress( object sender,int count, int rmax )
	{
        // The list is copied before the loop, so a listener may remove itself during a dispatch.
        var listeners = listener_list_.ToArray();
        for (int i = listeners.Length, max = 0; max < i; ++max)
        {
			listeners[max].OnProgress(sender, count, rmax, load_state_);
        }
	}
    public void DispatchSingleProgress(object sender, double progress_rate, CpGameDataLoadBase.LOAD_STATE ls )
    {
        // Copied for the same reason as in DispatchProgress.
        var listeners = listener_list_.ToArray();
        for (int i = listeners.Length, max = 0; max < i; ++max)
        {
            listeners[max].OnSingleProgress(sender, progress_rate, ls);
        }
    }

    public void DispatchComplete(object sender, RESULT_TYPE result)
    {
        // Listeners may unregister inside OnComplete without affecting this loop, because it walks
        // a copy.
        var listeners = listener_list_.ToArray();
        for( int i = listeners.Length,max=0;max<i;++max)
        {
			listeners[max].OnComplete( sender, result );
		}
	}

}
}
