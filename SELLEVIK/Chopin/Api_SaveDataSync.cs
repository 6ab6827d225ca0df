/*
 * Runs three server fetches one after another and merges their results into one response object.
 * The constructor fills a queue with three commands, and ExecuteRequest takes one command from the
 * queue and runs it. On success, the command's returned object has its public fields copied by
 * name into SaveDataSyncResponse, and the next command is started from inside that callback.
 * CompleteCallback fires once: with true when the queue runs dry, or with false on the first
 * failed step or after CancelRequest.
 */
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;


namespace SELLEVIK.Chopin
{
	public interface ISaveDataSyncCommand
	{
		void Execute(System.Action<bool /* is_succeede */, string /* message */, object /* response */> complete_callback);
	}

	public class SaveDataSyncRequest
	{
		public System.Action<bool /* is_succeede */, string /* message */, SaveDataSyncResponse /* response */> CompleteCallback { get; set; }

		private Queue<ISaveDataSyncCommand> command_queue_;
		private SaveDataSyncResponse response_;
		private bool is_canceled_;

		public SaveDataSyncRequest()
		{
			// A no-op default, so the chain can finish even if the caller never assigns a
			// callback.
			this.CompleteCallback = (bool is_succeede, string message, SaveDataSyncResponse response) =>
			{

			};

			this.command_queue_ = new Queue<ISaveDataSyncCommand>();
			this.response_ = new SaveDataSyncResponse();

			CreateQueue();
		}

		// セーブデータ同期APIを実行
		public void ExecuteRequest()
		{
			// Queue.Dequeue throws InvalidOperationException on an empty queue. Calling
			// ExecuteRequest again after the chain ended, or after CancelRequest, therefore throws
			// instead of reporting through the callback.
			ISaveDataSyncCommand command = command_queue_.Dequeue();
			command.Execute((bool is_succeede, string message, object response) =>
			{

				if (!is_succeede)
				{
					// The chain stops here and any remaining commands stay queued. response_ still
					// holds whatever earlier steps imported.
					this.CompleteCallback(false, message, response_);
					return;
				}

				// Later steps overwrite fields of the same name that earlier steps filled.
				response_.ImportReflection(response);

				// Cancelling empties the queue, so a step that is still running ends the chain
				// with a failure report.
				if (this.is_canceled_)
				{
					this.CompleteCallback(false, "canceled", response_);
					return;
				}

				// The next step starts from inside this callback, so each command runs only after
				// the previous one has replied.
				if (0 < this.command_queue_.Count)
				{
					ExecuteRequest();
				}
				else
				{
					this.CompleteCallback(true, string.Empty, response_);
				}
			});
		}

		public void CancelRequest()
		{
			this.is_canceled_ = true;
			this.command_queue_.Clear();
		}

		// 実行queueを作る
		private void CreateQueue()
		{
			// Queue order is run order, and so also the order in which same-named fields get
			// overwritten.
			command_queue_.Enqueue(new GetSaveDataCommand());
			command_queue_.Enqueue(new GetSaveData2Command());
			command_queue_.Enqueue(new GetDungeonClearStatusCommand());
		}
	}

	public class SaveDataSyncResponse
	{
		// コマンドの返り値に対応するフィールドを宣言する
		public readonly string UserInfo = string.Empty;
		public readonly string CharacterInfo = string.Empty;
		public readonly string CharacterEquipment = string.Empty;
		public readonly string CharacterAuxiliaryEquipment = string.Empty;
		public readonly string CharacterAvatarEquipment = string.Empty;
		public readonly string CharacterJobInfo = string.Empty;
		public readonly string CharacterJobContainer = string.Empty;
		public readonly string CharacterAbility = string.Empty;
		public readonly string CharacterFaith = string.Empty;
		public readonly string EquipmentContainer = string.Empty;
		public readonly string AbilityContainer = string.Empty;
		public readonly string ClosetContainer = string.Empty;
		public readonly string QuestProgress = string.Empty;

		/// <summary>
		/// GetField matches names case-sensitively, so this field is filled only from a source
		/// field with exactly this name.
		/// </summary>
		public readonly List<int> questClearList = new List<int>();
		public readonly string ItemContainer = string.Empty;
		public readonly string FaithContainer = string.Empty;
		public readonly string ClosetFaithContainer = string.Empty;
		public readonly string GameEventFlag = string.Empty;

		public readonly string Guild = string.Empty;
		public readonly string Party = string.Empty;


		public SaveDataSyncResponse()
		{

		}

		/// <summary>
		/// Reflection writes into these readonly fields. Each public instance field of import_data
		/// is copied when this class has a public field of the same name, and skipped otherwise. A
		/// type mismatch makes SetValue throw, and a null import_data throws at GetType.
		/// </summary>
		public SaveDataSyncResponse ImportReflection(object import_data)
		{
			System.Type response_type = this.GetType();
			var fields = import_data.GetType().GetFields(
			  System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

			foreach (var field in fields)
			{
				System.Reflection.FieldInfo my_field_info = response_type.GetField(field.Name);
				if (my_field_info == null)
				{
					continue;
				}

				my_field_info.SetValue(this, field.GetValue(import_data));
			}

			return this;
		}
	}
}
