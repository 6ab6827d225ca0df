/*
 * Loads the avatar's RuntimeAnimatorController from the motion bundle path in the building
 * information. The controller is handed to the character, or kept on the model builder when no
 * character exists yet. Execute resets the stored controller and path, saves the listener and
 * starts one asynchronous load whose callback reports back.
 */
using System;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
public class CpCharacterModelBuilderAdapter_LoadMotionController : CpCharacterModelBuilderAdapter, ICpResourceEventListener
{
	// -------------------------------------------------------
	// ■Public/Protectedメソッド

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="builder"></param>
	public CpCharacterModelBuilderAdapter_LoadMotionController(CpModelBuilder builder) : base(builder)
	{

	}

	public override void Execute(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		ExecuteImpl_(user_data, listener);

		this.user_data_ = user_data;
		this.listener_	= listener;

		Load();
	}
	/// <summary>
	/// 実行を行う.
	/// </summary>
	/// <param name="user_data"></param>
	/// <param name="listener"></param>
	protected virtual void ExecuteImpl_(object user_data, ICpCharacterModelBuilderAdapterListener listener)
	{
		// With no building information, the path stays empty and Load goes straight to the failure
		// callback.
		AssetBundlePath = string.Empty;
		if(Builder.BuildingInformation != null) {
			AssetBundlePath = Builder.BuildingInformation.DesignedMotionPath;
		}

		// 一応消す.
		ModelBuilder.RuntimeAnimatorController = null;
	}

	private void Load()
	{
		CpResourceManager resource_manager = GetResourceManager();
		string bundle_name		= this.GetAssetBundleName();

		if(!string.IsNullOrEmpty(bundle_name)) {
			resource_manager.LoadAsync<RuntimeAnimatorController>(bundle_name, null, this);

			UriList.Add(bundle_name);
		} else {
			OnResourceLoadFailed(bundle_name, null);
		}
	}
	/// <summary>
	/// アセットバンドル名を取得する.
	/// </summary>
	/// <returns></returns>
	protected string GetAssetBundleName()
	{
		return AssetBundlePath;
	}

	/// <summary>
	/// リソースが読み込まれた時の処理.
	/// </summary>
	/// <param name="resource"></param>
	/// <param name="user_data"></param>
	public void OnResourceLoadSuccess(System.Object resource, object user_data)
	{
		// Any other resource type returns here without calling the listener.
		if(!(resource is RuntimeAnimatorController)) {
			return;
		}

		RuntimeAnimatorController controller = resource as RuntimeAnimatorController;

		if(null != ModelBuilder.Character) {
			ModelBuilder.Character.SetAnimatorController(controller);
		} else {
			ModelBuilder.RuntimeAnimatorController = controller;
		}

		if(null != listener_) {
			listener_.OnComplete_CharacterModelBuilderAdapter(user_data_);
		}
	}
	/// <summary>
	/// リソースの読み込みに失敗した時の処理.
	/// </summary>
	/// <param name="uri"></param>
	/// <param name="user_data"></param>
	public void OnResourceLoadFailed(string uri, object user_data)
	{
		// Failure is also reported through OnComplete_CharacterModelBuilderAdapter, and the
		// controller that ExecuteImpl_ cleared stays null.
		if(null != listener_) {
			listener_.OnComplete_CharacterModelBuilderAdapter(user_data_);
		}
	}

	// -------------------------------------------------------
	// ■Protected properties

	private string AssetBundlePath { get; set; }

	// -------------------------------------------------------
	// ■Private fields

	private object										user_data_;
	/// <summary>
	/// Saved before Load runs, since an empty path calls OnResourceLoadFailed, and so the listener,
	/// before Execute returns.
	/// </summary>
	private ICpCharacterModelBuilderAdapterListener	listener_;
}

}
