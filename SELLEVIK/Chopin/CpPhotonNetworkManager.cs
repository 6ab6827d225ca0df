/*
 * Maps each CommandType to a send function through CommandList, so RequestRPC can forward a
 * target, payload and tutorial flag to the matching handler by index. OnEnable rebuilds that list
 * and creates a new CpPhotonItemManager, so RequestRPC cannot work before OnEnable has run.
 * Movement takes a Vector3 from body[0] and, outside the tutorial, sends only its x and z to the
 * server. Inside the tutorial it only sets a local target position. Emotion and group changes go
 * out as RPCs through photonview_.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public partial class CpPhotonNetworkManager : Photon.PunBehaviour
	{
		//Rpcに送るメソッドの種類
		public enum CommandType
		{
			CommandMove = 0,
			CommandEmotion,
			CommandChangeGroup,

			CommandMax,
		}


		//送信する情報のデリゲート
		public delegate void iFunction( PhotonTargets send_target, object[] body, bool is_tutorial );


		//typeとその情報を保持する構造体
		public struct CommandFunction
		{
			public iFunction	iCommandFunction;
		};


        bool            is_telepo_;
		//Rpc識別リスト
		public List<CommandFunction>	CommandList;
		//コントローラ
		public CpCharacterController	my_chara_;
		//photonview
		public PhotonView				photonview_;
        //アイテム付与型
        public CpPhotonItemManager      ItemManager { get; set; }

		public bool IsTelepo
		{
			get { return this.is_telepo_; }
			set { this.is_telepo_ = value; }
		}

		//_awakeより後
		void OnEnable()
		{
			//==
			CommandList     = new List<CommandFunction>( (int)CommandType.CommandMax );
			//初期化
			CommandFunction func;
			func = new CommandFunction();

            ItemManager = new CpPhotonItemManager();

			//移動用関数
			func.iCommandFunction = CommandMove;
			// List index must equal the enum value, so the Add calls follow CommandType order.
			// func is a struct, so each Add stores a copy, and reassigning iCommandFunction
			// afterwards leaves earlier entries unchanged.
			this.CommandList.Add( func );

			//エモーション用関数
			func.iCommandFunction = CommandEmotion;
			this.CommandList.Add( func );

			//グループ切り替え用関数
			func.iCommandFunction = CommandChangeGroup;
			this.CommandList.Add( func );
		}

		/// <summary>
		/// I request RPC.
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="send_target">Send target.</param>
		/// <param name="body">Body.(unnecessary in case 0, unnecessary in case 1)</param>
		public void RequestRPC( CommandType type, PhotonTargets send_target, object[] body, bool is_tutorial )
		{
			// Indexes the list by the enum value; CommandMax or any value past the three entries
			// throws ArgumentOutOfRangeException.
			CommandList[ (int)type ].iCommandFunction( send_target, body, is_tutorial );
		}

		//Transform送信
		public void CommandMove( PhotonTargets send_target, object[] body, bool is_tutorial )
		{
			//送るデータは事前チェック済
			Vector3	pos	 = ( Vector3 )body[0];

			//チュートリアル専用分岐
			if( is_tutorial == false )
			{
				//座標データの送信 
				CpPhotonServerRequest.OpMovePlayer( new Vector2(pos.x, pos.z) );
			}
			else
			{
				//チュートリアルは各自で即時送信で動いているのでほかに動かされては困る
				//到着用Pos指定だけにとどめる
				photonview_.gameObject.GetComponent<CpPhotonRPCs>().SetTargetPosition (pos);
			}
		}

		//エモーション送信
		public void CommandEmotion( PhotonTargets send_target, object[] body, bool is_tutorial )
		{
			photonview_.RPC( "ActionEmotion", send_target, body );
		}

		//グループ切り替え送信
		public void CommandChangeGroup( PhotonTargets send_target, object[] body, bool is_tutorial )
		{
			photonview_.RPC( "ChangeGroup", send_target, body );
		}
	}
}
