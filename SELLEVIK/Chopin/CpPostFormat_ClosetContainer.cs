/*
 * Collects closet entries, each copying a CpClosetInfo's name, job ids, equipment and avatar
 * equipment into serializable parts. Entries are kept in the order Add is called. The capacity
 * passed in only presizes the list; nothing caps how many entries Add appends.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_ClosetContainer
	{
		//--------------------------------
		// 内部構造
		//--------------------------------
		protected class ClosetInfo
		{
			[CpSerializeField(tag = 10, c = "ci")]
			public int					container_id_ = -1;
			[CpSerializeField(tag = 20, c = "cn")]
			public string				closet_name_ = string.Empty;
			public CpPostFormat_CharacterJobInfo			job_info_ = null;
			public CpPostFormat_CharacterEquipment			equipment_info_ = null;
			public CpPostFormat_CharacterAvatarEquipment	avatar_equipment_info_ = null;
			
			public ClosetInfo(){ }
		}
		
		protected List<ClosetInfo>		list_ = null;
		
		private CpPostFormat_ClosetContainer(){ }
		
		public CpPostFormat_ClosetContainer( int capacity ){
			list_ = new List<ClosetInfo>( capacity );
		}
		
		/// <summary>
		/// index becomes container_id_, which otherwise stays -1. Add does not check whether index
		/// is already in use, so two calls with the same index give two entries.
		/// </summary>
		public void Add( int index, CpClosetInfo closet_info ){
			var cinfo = new ClosetInfo();
			cinfo.container_id_ 	= index;
			cinfo.closet_name_ 		= closet_info.ClosetName;
			cinfo.job_info_ 		= new CpPostFormat_CharacterJobInfo( closet_info.MainJobId, closet_info.SubJobId );
			cinfo.equipment_info_	= new CpPostFormat_CharacterEquipment( closet_info.EquipmentInfo );
			cinfo.avatar_equipment_info_ = new CpPostFormat_CharacterAvatarEquipment( closet_info );

			list_.Add( cinfo );
		}
	}
}
