using System;
using UnityEngine;

namespace SELLEVIK.Chopin{

/// <summary>
/// アセットバンドル取得のためのリクエストの情報を格納するクラス。
/// </summary>
/// <typeparam name="Resource_T">取得したアセットの形式上の型。</typeparam>
public class CpAssetBundleRequestInfo<Resource_T>
{
	/// <summary>
	/// アセットを取得し完了した際のコールバック。
	/// Action<取得したアセットの形式上の型, 取得時にエラーがあったかのフラグ>
	/// </summary>
	protected Action<Resource_T, bool> callback_delegater_ = null;

	/// <summary>
	/// 　取得するアセットバンドルのある、コレクション名。
	/// </summary>
	protected string collection_name_ = string.Empty;

	/// <summary>
	/// 取得するスプライトの名前。
	/// </summary>
	protected string sprite_name_ = string.Empty;

	/// <summary>
	/// プライベートコンストラクタ。
	/// 不正なパラメータでのインスタンス生成を防止。
	/// </summary>
	private CpAssetBundleRequestInfo()
	{}

	/// <summary>
	/// CpAssetBundleRequestInfo型の新しいインスタンスを初期化。
	/// </summary>
	/// <param name="collection_name">取得するアセットバンドルのある、コレクション名。</param>
	/// <param name="sprite_name">取得するスプライトの名前。</param>
	/// <param name="callback">アセットを取得し完了した際のコールバック。</param>
	public CpAssetBundleRequestInfo(string collection_name, string sprite_name, Action<Resource_T, bool> callback = null)
	{
		// No checks are made here; null names or a null callback are stored as given.
		collection_name_   = collection_name;
		sprite_name_       = sprite_name;
		callback_delegater_ = callback;
	}

	/// <summary>
	/// 　取得するアセットバンドルのある、コレクション名。
	/// </summary>
	public string CollectionName
	{
		get{ return collection_name_; }
	}

	/// <summary>
	/// 取得するスプライトの名前。
	/// </summary>
	public string SpriteName
	{
		get{ return sprite_name_; }
	}

	/// <summary>
	/// アセットを取得し完了した際のコールバック。
	/// Action<取得したアセットの形式上の型, 取得時にエラーがあったかのフラグ>
	/// </summary>
	public Action<Resource_T, bool> CallbackDelegater
	{
		get{ return callback_delegater_; }
	}
}
}
