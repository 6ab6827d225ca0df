/*
 * Places battle characters, their shadows and the battle camera relative to a map locator, using
 * formation data loaded as CpBattleMapPlaceObject assets. LoadFormationData starts an asynchronous
 * load, and its success callback stores the asset in formation_list_ under the field ID. The load
 * counter inherited from ICpLoadCountResourceListner tells callers when loading has finished.
 * SetBattleFormation then selects a formation and resets the 10 slot links, and SetMapLocator
 * picks the locator transform. CalcIndex, SetPlace and RemovePlace track which character holds
 * each slot. SetCameraPlace saves the camera's original pose once, and ReturnCameraSetting
 * restores it.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleFieldSelector : ICpLoadCountResourceListner
    {
        /// <summary>
        /// Camera pose saved before the first placement; initialize_ marks that a saved pose
        /// exists.
        /// </summary>
        private class CameraSetting
        {
            public Vector3 world_positoin_ = Vector3.zero;
            public Quaternion world_rotation_ = Quaternion.identity;
            public Vector3 scale_ = Vector3.one;
            public float field_of_view_ = 0;
            public bool initialize_ = false;
        }
        /// <summary>
        /// Name of the locator child; for example, 3 gives "Point03".
        /// </summary>
        private const string MapLocatorBase = "Point{0:D2}";
        /// <summary>
        /// Reference screen size (width 640, height 960) used by CalcResolutionFov.
        /// </summary>
        private static readonly Vector2 BaseResolution = new Vector2(640, 960);

        private const int PlaceObjectMax = 4;
        private const int PlaceMax = 5;
        private const int TeamMax = 2;
        private Transform map_root_;
        [SerializeField]
        private Dictionary<int, CpBattleMapPlaceObject> formation_list_ = new Dictionary<int, CpBattleMapPlaceObject>();
        private const string PLACE_NAME = "";

        private CpBattleMapPlaceObject place_data_;
        /// <summary>
        /// Slot links: indexes 0-4 are team 1 and 5-9 are team 2, and each holds a character ID, or
        /// -1 when free. SetBattleFormation fills the 10 entries and must run before CalcIndex or
        /// SetPlace.
        /// </summary>
        private List<long> place_link_ = new List<long>(10);

        private Transform place_locator_;
        private int place_id_;
        private string base_path_ = string.Empty;

        private CpResourceManager resource_manager_;

        private CameraSetting field_setting_ = new CameraSetting();

        public Transform MapRoot
        {
            set { map_root_ = value; }
        }

        public Transform PlaceLocator
        {
            get { return place_locator_; }
        }

        public int PlaceID
        {
            get { return place_id_; }
        }

        public string BasePath
        {
            set { base_path_ = value; }
        }

        /// <summary>
        /// For example, field 7 gives base_path_ + "FieldSet_007.asset".
        /// </summary>
        private string PlacePathFormat
        {
            get
            {
            return base_path_ + "FieldSet_{0:D3}.asset";
            }
        }

        /// <summary>
        /// Looks up the scene's CpResourceManager on first use and caches it.
        /// </summary>
        private CpResourceManager GetResourceManager()
        {
            if (resource_manager_ == null)
            {
                resource_manager_ = FindObjectOfType<CpResourceManager>();
            }
            return resource_manager_;
        }

        public void LoadFormationData(int field_id)
        {
            string path = string.Empty;
            path = string.Format(PlacePathFormat, field_id);
            // The load is counted before it starts, so IsLoading stays true until a success or
            // failure callback runs. field_id travels as the user data that OnResourceLoadSuccess
            // parses back.
            Load(path);
            GetResourceManager().LoadAsync<CpBattleMapPlaceObject>(path, field_id, this);
        }

        /// <summary>
        /// Finds a free slot. The own character always gets index 0 without a check; other players
        /// search slots 1-4 and enemies search slots 5-9. placeid is the position within the team,
        /// so index 7 gives 2. With no free slot, FindIndex returns -1 and C#'s remainder makes
        /// placeid -1.
        /// </summary>
        public int CalcIndex(bool isself, bool isplayer, out int placeid)
        {
            placeid = 0;
            int ret = 0;

            int start = 0;
            int range = PlaceMax;

            if (isself == true)
            {
                return ret;
            }
            else
            {
                start = 1;
                range = 4;
                if (isplayer == false)
                {
                    start = PlaceMax;
                    range = PlaceMax;
                }
            }
            ret = place_link_.FindIndex(start, range, x => x == -1);

            placeid = ret % PlaceMax;
            return ret;
        }

        /// <summary>
        /// Moves the character's model onto slot index. The team is index / 5 + 1 and the place is
        /// index % 5, so index 7 is team 2, place 2. A place beyond the team's place data uses the
        /// last entry.
        /// </summary>
        public void SetPlace(CpBattleCharaAccessor target, Transform shadow, int index, float z_depth)
        {
            int team = (index) / PlaceMax + 1;
            int place = index % PlaceMax;
            var placedata = place_data_.GetPlaceData(team);
            CpShadowObject script = null;

            if (placedata == null)
            {
                return;
            }
            if (placedata.Length <= place)
            {
                place = placedata.Length - 1;
            }
            if (shadow != null)
            {
                // Reparenting under the locator lets the pose be set in locator space. Unity keeps
                // the world pose when the parent changes, so restoring the old parent leaves the
                // shadow where it was placed.
                var parent = shadow.parent;
                shadow.parent = place_locator_;
                shadow.localPosition = placedata[place].position_;
                shadow.localRotation = Quaternion.Euler(placedata[place].rotation_);
                shadow.parent = parent;
                script = shadow.GetComponent<CpShadowObject>();
            }
            var control = target.GetModelControl();
            control.StopMove();
            var model = control.GetModel();
            // The model becomes a child of the shadow, offset by z_depth along local z, so it
            // follows the slot pose; with no shadow, the model is moved to the scene root.
            model.transform.parent = shadow;
            model.transform.localPosition = new Vector3(0, 0, z_depth);
            model.transform.localRotation = Quaternion.identity;
            model.gameObject.SetActive(true);
            // Shadow binding and enabling the control happen only when the shadow has a
            // CpShadowObject.
            if (script != null)
            {
                script.SetShadow(model.transform, null);
                control.SetShadow(script);
                control.Enable(true);
            }
            // Records the occupant, so CalcIndex treats the slot as taken until RemovePlace frees
            // it.
            place_link_[index] = target.GetID();
        }



        public void RemovePlace(long id)
        {
            // Frees the first slot that holds this ID; an unknown ID changes nothing.
            int target = place_link_.FindIndex(x => x == id);
            if(target != -1)
            {
                place_link_[target] = -1;
            }
        }

        public void SetBattleFormation(int battle_formation_id)
        {

            // An ID with no loaded entry leaves the current formation and slot links unchanged. An
            // entry stored as null (the result of a failed cast on load) is still selected, with a
            // warning.
            if (formation_list_.ContainsKey(battle_formation_id) == false)
            {
                return;
            }
            place_data_ = formation_list_[battle_formation_id];
            if(place_data_ == null)
            {
                Debug.LogWarning("formation id = " + battle_formation_id + " is null");
            }

            // Resets all 10 slots to free.
            place_link_.Clear();
            for (int i = 0; i < 10; ++i)
            {
                place_link_.Add(-1);
            }
            return;
        }

        public void SetCameraPlace(CpBattleCamera battlecam)
        {
            var camera = battlecam.GetCamera();
            var camera_data = place_data_.GetCameraPlaceData();
            // The original pose is saved only once, so repeated placements don't overwrite it
            // until ReturnCameraSetting clears the flag.
            if (field_setting_.initialize_ == false)
            {
                field_setting_.world_positoin_ = camera.transform.position;
                field_setting_.world_rotation_ = camera.transform.rotation;
                field_setting_.scale_ = camera.transform.localScale;
                field_setting_.field_of_view_ = camera.fieldOfView;
                field_setting_.initialize_ = true;
            }

            var parent = camera.transform.parent;
            camera.transform.parent = place_locator_;
            camera.transform.localPosition = camera_data.position_;
            camera.transform.localRotation = Quaternion.Euler(camera_data.rotation_);
            camera.transform.parent = parent;
            // The placement's field of view is widened for screens narrower than the reference.
            camera.fieldOfView = CalcResolutionFov(camera_data.field_of_view_);
        }

        public void ReturnCameraSetting(CpBattleCamera battlecam)
        {
            var camera = battlecam.GetCamera();
            if (camera == null)
            {
                return;
            }
            // Nothing is restored unless SetCameraPlace has saved a pose; clearing the flag makes
            // the next SetCameraPlace save again.
            if (field_setting_.initialize_ == false)
            {
                return;
            }
            camera.transform.position = field_setting_.world_positoin_;
            camera.transform.rotation = field_setting_.world_rotation_;
            camera.transform.localScale = field_setting_.scale_;
            camera.fieldOfView = field_setting_.field_of_view_;
            field_setting_.initialize_ = false;
        }

        public void SetMapLocator(int rand)
        {
            place_id_ = rand;
            string target = string.Format(MapLocatorBase, place_id_);
            // Transform.Find searches below map_root_ by name and returns null when there is no
            // such child.
            place_locator_ = map_root_.Find(target);
        }

        /// <summary>
        /// Places trans at the team's center: the mean of its place positions and the
        /// component-wise mean of their Euler rotations, so positions x=0 and x=2 give x=1. Nothing
        /// moves when there is no formation or the team has no places.
        /// </summary>
        public void SetFixedCenter(Transform trans, int teamid)
        {
            if (place_data_ == null)
            {
                return;
            }

            var placedata = place_data_.GetPlaceData(teamid);
            Vector3 pos = Vector3.zero;
            Vector3 rotate = Vector3.zero;
            if (placedata == null)
            {
                return;
            }
            if (placedata.Length == 0)
            {
                return;
            }
            for (int i = 0; i < placedata.Length; ++i)
            {
                pos += placedata[i].position_;
                rotate += placedata[i].rotation_;
            }
            pos /= placedata.Length;
            rotate /= placedata.Length;
            pos.y = pos.y;

            var parent = trans.parent;
            trans.parent = place_locator_;
            trans.localPosition = pos;
            trans.localRotation = Quaternion.Euler(rotate);
            trans.parent = parent;
        }

        /// <summary>
        /// Both callbacks call the base first so that the load counter is decremented.
        /// </summary>
        public override void OnResourceLoadFailed(string uri, object user_data)
        {
            base.OnResourceLoadFailed(uri, user_data);
            Debug.LogWarning("load failed" + uri);
        }
        public override void OnResourceLoadSuccess(object resource, object user_data)
        {
            base.OnResourceLoadSuccess(resource, user_data);
            // A resource that is not a CpBattleMapPlaceObject is logged and still stored, as null,
            // under its field ID.
            var rs = resource as CpBattleMapPlaceObject;
            if (rs == null)
            {
                Debug.LogWarning("No exist Component !");
            }
            int fid = 0;
            // user_data is the field ID passed by LoadFormationData; a value that doesn't parse as
            // an int is dropped.
            if (int.TryParse(user_data.ToString(), out fid) == false)
            {
                return;
            }
            // Dictionary.Add throws if the same field ID is already stored, for example when it is
            // loaded twice.
            formation_list_.Add(fid, rs);
        }

        /// <summary>
        /// Scales the field of view by how much taller the screen is than the 640x960 reference,
        /// never by less than 1. Example: 1080x1920 gives 640*1920/960/1080 ≈ 1.185; 1920x1080
        /// gives 0.375, which is clamped to 1, so the FOV stays as placed.
        /// </summary>
        public float CalcResolutionFov(float place_fov)
        {
            float aspect = BaseResolution.x * Screen.height / BaseResolution.y / (float)Screen.width;
            aspect = Math.Max(1, aspect);
            float fov = aspect * place_fov;
            return fov;
        }
    }
}
