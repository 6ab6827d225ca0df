/*
 * Builds a model description that starts with a new avatar info set to tribe 1, a new equipment id
 * info and an empty motion path.
 */
namespace SELLEVIK.Chopin {
	public class CpModelBuildingInfomationAvatar : CpModelBuildingInfomation {
        public CpModelBuildingInfomationAvatar() {
            AvatarInfo = new CpAvatarInfo();
            AvatarInfo.Tribe = 1;
            EquipmentIdInfo = new CpEquipmentIdInfo();
            DesignedMotionPath = string.Empty;
        }

        public override CpAvatarInfo AvatarInfo { get; protected set; }
        public override CpEquipmentIdInfo EquipmentIdInfo { get; protected set; }
    }
}
