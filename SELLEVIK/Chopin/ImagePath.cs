/*
 * Turns ids into image file paths, and every method is static. Five helpers look a row up by id in
 * a data table or accessor and return its thumbnail path property. Three build fixed asset strings
 * directly.
 */
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class ImagePath
	{
		//--------------------------------
		// コンストラクタ
		//--------------------------------
		public ImagePath()
		{
		}
		
		//--------------------------------
		/// 指定された装備アイテムのアイテムIDからアイテムのパスを返す
		//--------------------------------
		public static string GetEquipmentImagePathS( int equipment_id )
		{
			// Returns the equipment row's small thumbnail path.
			return EquipmentTablePeer.GetByPk( equipment_id ).ThumbSmallPath;
		}
		
		//--------------------------------
		/// 指定マテリアのIDから対応する画像ファイルパスを返す
		//--------------------------------
		public static string GetMateriaImagePath( int materia_id )
		{
			return MaterialTablePeer.GetByPk( materia_id ).ThumbPass;
		}
		
		//--------------------------------
		/// 指定ガチャチケットIDから対応する画像ファイルパスを返す
		//--------------------------------
		public static string GetGachaTicketImagePath( int pk )
		{
			return GachaTicketTablePeer.GetByPk( pk ).ThumbPath;
		}
		
		//--------------------------------
		/// 指定アビリティIDから対応する画像ファイルパスを返す
		//--------------------------------
		public static string GetAbilityImagePath( int ability_id )
		{
			// Ability rows are found through CpAbilityTableAccessor by ability id instead of a
			// table GetByPk.
			return CpAbilityTableAccessor.GetAbilityInfoAtAbilityId( ability_id ).ThumbPass;
		}
		
		//--------------------------------
		/// 指定ジョブIDから対応する画像ファイルパスを返す
		//--------------------------------
		public static string GetJobImagePath( int job_id )
		{
			return JobTablePeer.GetByPk( job_id ).ThumbPass;
		}

		//------------------------------------------------------------
		/// 指定IDから対応するきらめき冒険宴画像ファイルパス返す
		//------------------------------------------------------------
		public static string GetAdventureImagePath( string adventure_part, int image_id )
		{
			// Appends image_id and .png to a fixed prefix. Example: image_id 4 yields the prefix
			// followed by 4.png.
			return "AssetBundle://2015-01-01_friendinvitation/Package/2015-01-01/Sprite/FriendInvitation/" + image_id + ".png";
		}
		
		//------------------------------------------------------------
		/// 指定IDから対応するきらめき冒険宴で使用するNPCのトーク画像ファイルパス返す
		//------------------------------------------------------------
		public static string GetAdventureTalkThumbnailPath( int npc_id )
		{
			// Follows the same pattern keyed by npc_id under another fixed prefix, so npc_id 2
			// ends in 2.png.
			return "AssetBundle://tutorial_talkthumbnail/Package/Tutorial/Adventure/TalkThumbnail/"+ npc_id +".png";
		}

		//--------------------------------
		// きらめき冒険宴の世界地図の画像ファイルパス取得
		//--------------------------------
		public static string GetWorldMapImagePath()
		{
			// Returns the same constant path on every call.
			return "Resources://Sprite/QuestWorldMap.png";
		}
	}
}
