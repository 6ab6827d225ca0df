using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin.Graphic
{

	//! キャラクター差分クラス
	public class CpAnimationOverrider : MonoBehaviour
	{
		public CpAnimationOverrider()
		{
		}

		//* 定数 *//
		const int kInitBufferSize = 16;

		//*
		//*メンバ 
		//* 
		private UnityEngine.AnimatorOverrideController	controller_		= null;
		private List<string>							animation_list_		= null;

		//* 初期化 *//
		public void Initialize()
		{
			//*
			//* animatoinリストの初期化
			//*
			animation_list_ = new List<string>(kInitBufferSize);

			//*
			//* animationのstateキャッシュ
			//*
			var anim = GetComponent<Animator>();
			if(anim != null)
			{
				// Only an AnimatorOverrideController is kept; with a plain controller, overriding
				// and resetting do nothing.
				controller_ = anim.runtimeAnimatorController as UnityEngine.AnimatorOverrideController;
			}

			//*
			//* アニメーション名称キャッシュ
			//*
			CreateAnimationNameCash();
		}


		//* GameObject がアクティブになったとき一回目の update メソッド直前に呼び出される *//
		void Start()
		{
			// Initialization runs in Start; OverrideAnimation also initializes on demand when
			// called before Start.
			Initialize();
		}

		//* オブジェクト破棄 *//
		void OnDestroy()
		{
			// Reverts overrides while the controller reference is still held.
			ResetAnimationOverrideControllerHasAnimationClip();

			//*
			//* controllerの参照を外す
			//*
			controller_ = null;

			//*
			//* リストの破棄
			//*
			if (animation_list_ != null)
			{
				animation_list_.Clear();
				animation_list_ = null;
			}
		}


		//* アニメーション名称キャッシュ *//
		private void CreateAnimationNameCash()
		{
			//*
			//* animatoinリストクリア
			//*
			animation_list_.Clear();


			//*
			//* controller_ が null だったら処理終了
			//*
			if (controller_ == null)
			{
				return;
			}

			var animations = controller_.clips;

			//*
			//* キャッシュのクリア
			//*
			animation_list_.Clear();

			//*
			//* コントローラーに設定されているAnimationの名称を保持しておく
			//*
			foreach(var clip in animations)
			{
				// Original clip names are the keys the controller indexer accepts.
				// OverrideAnimation matches them by substring, so key "run" hits "run", "run_R",
				// "run_L" and any other name containing "run".
				animation_list_.Add(clip.originalClip.name);
			}
		}


		//* オーバーライドAPI *//
		//*
		//*   ここで渡すAnimationClip名はステートマシンの
		//*   key :   refixベースに追加された時に入ってしまう末尾の文字列
		//*   e.g :   refixベース　無しのとき -> run, 有のとき -> run_R
		//*
		//*   type<prefixの追加あり・なし>  name<原文>  key
		//*   prefix無し run      run    run  
		//*   prefix有り run_R    run    run_R
		//*   prefix有り run_L    run    run_L
		//*   prefix無し jump     jump   jump
		//*   prefix有り jump_R   jump   jump_R
		//*   prefix有り jump_L   jump   jump_L 
		//*
		//*		ここで渡されたkeyが登録済みのアニメーション名称に含まれているか探索し、
		//*		ヒットしたらそれらを全て指定したAnimationに変更するという形になっている。
		//*
		public void OverrideAnimation(string key, AnimationClip clip)
		{
			//*
			//* controller_が存在しない場合はoverrideに失敗する
			//*
			if (controller_ == null)
			{
				Initialize();
			}
			if (controller_ == null)
			{
				CpDebug.LogWarning("CpAnimationOverrider : Can't override name clip, AnimatorOverrideController is null");
				return;
			}

			//*
			//* 登録したanimation名称を順に探索
			//*
			var animations = animation_list_.FindAll(x => x.Contains(key));

			//*
			//* 探索結果にヒットした名称に一致するclipを書き換え
			//*
			foreach (var origin in animations)
			{
				//* 書き換え値
				controller_[origin] = clip;
			}
		}


		//* 書き換えたAnimationClipを元に戻す *//
		public void ResetAnimationOverrideControllerHasAnimationClip()
		{
			if (controller_ == null)
			{
				CpDebug.Log("CpAnimationOverrider.ResetOverrideAnimation: controller_ is null.");

				//*
				//* オーバーライドしたアニメーションはもとには戻せない
				//*
				return;
			}


			//*
			//* アニメーションを探索する
			//*
			var animations = controller_.clips;
			// Each original clip is mapped back onto its own name, undoing every override on the
			// controller, including ones not made through this class.
			for (int i = 0; i < animations.Length; ++i)
			{
				//*
				//* オーバーライドしたアニメーションを元に戻す
				//*
				controller_[animations[i].originalClip.name] = animations[i].originalClip;

				CpDebug.LogFormat("CpAnimationOverrider.ResetOverrideAnimation: Origin[{0}] Override[{1}]",
								  animations[i].originalClip,
								  animations[i].overrideClip
								);
			}
		}
	}
}
