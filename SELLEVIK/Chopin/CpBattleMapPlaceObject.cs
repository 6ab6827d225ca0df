/*
 * An asset holding placement data for a battle map: arrays of positions and rotations for the
 * player and enemy sides, plus one camera setting. The Add methods grow an array by one slot per
 * call, and GetPlaceData picks a side by integer team id.
 */
namespace SELLEVIK.Chopin {
	
	using UnityEngine;
	
	/// <summary>
	/// バトルマップのための配置情報を持つオブジェクト
	/// </summary>
	public class CpBattleMapPlaceObject : ScriptableObject
	{
		/// <summary>
		/// The side whose positions GetPlaceData returns (the team ids of CpBattleSceneFsm.TeamIndex).
		/// </summary>
		public enum Place
		{
			PLAYER = 1,
			ENEMY = 2,
		}
		
		[System.Serializable]
		public class PlaceData
		{
			public Vector3 position_ = Vector3.zero;
			public Vector3 rotation_ = Vector3.zero;
		}
		
		[System.Serializable]
		public class CameraData : PlaceData
		{
			public float field_of_view_;
		}
		
		/// <summary>
		/// Start as empty arrays rather than null, so the Add methods can read Length.
		/// </summary>
		[SerializeField]PlaceData[] enemy_place_data_ = new PlaceData[0];
		[SerializeField]PlaceData[] player_place_data_ = new PlaceData[0];
		/// <summary>
		/// A single camera entry; AddCameraPlaceData replaces it rather than adding to it.
		/// </summary>
		[SerializeField]CameraData camera_palca_data_ = new CameraData();
				
		public CameraData GetCameraPlaceData()
		{
			return camera_palca_data_;
		}
		
		/// <summary>
		/// Returns the stored array itself, so a caller's changes alter the asset.
		/// </summary>
		public PlaceData[] GetEnemyPlaceData(){ return enemy_place_data_;}
		
		public PlaceData[] GetPlayerPlaceData() { return player_place_data_; }
		
		public void AddCameraPlaceData(CameraData item)
		{
			camera_palca_data_ = item;
		}
		
		public void AddEnemyPlaceData(PlaceData item)
		{
			// Resize copies into a new array one slot longer, so arrays fetched before this call
			// do not see the new item.
			System.Array.Resize<PlaceData>( ref enemy_place_data_ , enemy_place_data_.Length + 1 );
			enemy_place_data_[enemy_place_data_.Length - 1] = item;
		}
		
		public void AddPlayerPlaceData(PlaceData item)
		{
			System.Array.Resize<PlaceData>( ref player_place_data_ , player_place_data_.Length + 1 );
			player_place_data_[player_place_data_.Length - 1] = item;
		}
		
		/// <summary>
		/// 1 returns the player array, 2 the enemy array, and any other value null.
		/// </summary>
		public PlaceData[] GetPlaceData(int index)
		{
			if(index == (int)Place.PLAYER)
			{
				return player_place_data_;
			}else if(index == (int)Place.ENEMY)
			{
				return enemy_place_data_;
			}
			
			return null;
		}
	}
}
