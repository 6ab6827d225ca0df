/*
 * Runs the field gimmicks (treasure boxes and trace symbols). It takes them from
 * FieldGimmickFactory's pool, gives each a name plate on the canvas, ticks them every frame and
 * handles their hit callbacks. OnEnable loads the item popup and prepares the factory. Initialize
 * must follow before any CreateGimmick, because name plates need canvas_ and ui_root_object_. A
 * treasure box hit removes the gimmick from the active list, shows the loading overlay, sends the
 * hit request and primes the popup. When SetGimmickTresureBoxPopup later receives the reward, it
 * opens the popup and hides the overlay; the popup's button closes it.
 */
using SELLEVIK.Chopin.Graphic;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpFieldGimmickManager : MonoBehaviour
    {
        /// <summary>
        /// These values match the type numbers the gimmicks pass to the hit callback: 1 from the
        /// treasure box, 2 from the trace symbol.
        /// </summary>
        public enum GIMMICK_TYPE
        {
            TresureBox = 1,
            TraceSymbol = 2,
        }

        [SerializeField]
        private Transform gimmick_root_;

        [SerializeField]
        private Texture[] tresure_box_base_texture_;

        [SerializeField]
        private Transform name_plate_;

        private GameObject ui_root_object_;

        //ギミック登録
        private FieldGimmickFactory factory_ = new FieldGimmickFactory();

        private List<ICpFieldGimmick> gimmicks_ = new List<ICpFieldGimmick>();

        private List<GameObject> name_plate_pool_ = new List<GameObject>();

        /// <summary>
        /// Keyed by gimmick instance, so a pooled gimmick that is used again finds its existing
        /// plate instead of getting a new one.
        /// </summary>
        private Dictionary<ICpFieldGimmick, CpFieldCharaInfoItem> name_plates_ = new Dictionary<ICpFieldGimmick, CpFieldCharaInfoItem>();

        private static string kPrefabPath = "UI/QuestField/TresureBoxGetPop";

        private GameObject obj_item_popup_base_;

        private GameObject obj_item_popup;

        private Subject<int> subject_ = new Subject<int>();

        //アイテムポップアップ(unload対象)
        public CpFieldGimmickGetItemPopup GetItemPopup { get; set; }

        public CpCommonLoading CommonLoading { get; set; }

        private CpCanvas canvas_;

        public Subject<int> Subject
        {
            get { return subject_; }
        }

        private void OnEnable()
        {
            if (obj_item_popup_base_ == null)
            {
                obj_item_popup_base_ = Resources.Load<GameObject>(kPrefabPath);
            }
            if (obj_item_popup_base_ != null)
            {
                obj_item_popup = Instantiate(obj_item_popup_base_);
                GetItemPopup = obj_item_popup.GetComponentInChildren<CpFieldGimmickGetItemPopup>();
                // The popup stays hidden until opened; its button is routed to OnCloseItemPopup.
                GetItemPopup.OnClickButton += OnCloseItemPopup;
                GetItemPopup.gameObject.SetActive(false);
            }

            factory_.Initialize(gimmick_root_);
        }

        public void Initialize(CpCanvas foreground_canvas, CpCanvas canvas)
        {
            canvas_ = canvas;
            // The popup's parent object, not the popup itself, is attached to the foreground
            // canvas.
            foreground_canvas.AddUI(GetItemPopup.transform.parent.gameObject);
            // The root is made once; name plates are parented under it so ShowGimmick can hide
            // them all together.
            if (ui_root_object_ == null)
            {
                ui_root_object_ = new GameObject();
                ui_root_object_.AddComponent<RectTransform>();
                canvas_.AddUI(ui_root_object_);
            }
        }

        //毎フレーム更新
        public void Exec()
        {
            for (int cnt = 0; cnt < gimmicks_.Count; ++cnt)
            {
                gimmicks_[cnt].Exec();
            }
        }

        private void OnDestroy()
        {
            if (gimmicks_ != null)
            {
                gimmicks_.Clear();
            }
            GetItemPopup = null;
            if (obj_item_popup != null)
            {
                Destroy(obj_item_popup);
            }
            obj_item_popup = null;
        }

        public void CreateGimmick(int gimmick_type, int sp_spawn_id, object data, int open_timeing, int spawn_point, Vector3 pos, Quaternion rot)
        {
            // A spawn point held by an active gimmick is skipped. For example, with gimmicks at
            // points 3 and 5, a request for point 5 returns here.
            if (CheckSpawnPoint(spawn_point))
            {
                return;
            }
            var gimmick = factory_.UseGimmickObject((GIMMICK_TYPE)gimmick_type);
            ICpFieldGimmick icpgimmick = gimmick as ICpFieldGimmick;
            // SendData wraps the data for treasure boxes; OnHitCallback receives the gimmicks'
            // hits.
            icpgimmick.Initialize(sp_spawn_id, SendData(gimmick_type, data), open_timeing, spawn_point, pos, rot, OnHitCallback);
            UseNamePlate(icpgimmick);
            gimmicks_.Add(icpgimmick);
        }

        private void UseNamePlate(ICpFieldGimmick gimmick)
        {
            CpFieldCharaInfoItem charainfo;
            if (!name_plates_.TryGetValue(gimmick, out charainfo))
            {
                var nameplate = Instantiate(name_plate_);
                charainfo = nameplate.gameObject.GetComponent<CpFieldCharaInfoItem>();
                canvas_.AddUI(charainfo.gameObject);
                charainfo.transform.SetParent(ui_root_object_.transform);
                name_plate_pool_.Add(charainfo.gameObject);
                name_plates_.Add(gimmick, charainfo);
            }
            // Every gimmick gets a plate labelled "ギミック" set up as the Player info type; a pooled
            // gimmick that is used again keeps the plate made for it.
            charainfo.SetUp("ギミック", gimmick.Transform.gameObject, CpFieldCharaInfoItem.InfoType.Player);
            charainfo.IsActive = true;
            charainfo.OnModelCreated(gimmick.Transform);
        }

        /// <summary>
        /// For TresureBox, returns a dictionary {"data": data, "textures": box textures}, which
        /// CpFieldGimmickTresureBox.Initialize unpacks. Every other type gets data unchanged.
        /// </summary>
        private object SendData(int gimmick_type, object data)
        {
            var type = (GIMMICK_TYPE)gimmick_type;
            switch (type)
            {
                case GIMMICK_TYPE.TresureBox:
                    var dic = new Dictionary<string, object>();
                    dic.Add("data", data);
                    dic.Add("textures", tresure_box_base_texture_);
                    return dic;
            }
            return data;
        }

        private void OnHitCallback(int type, int id, ICpFieldGimmick gimmick)
        {
            var e_type = (GIMMICK_TYPE)type;
            // Only type 1 is handled, so trace symbol hits (type 2) do nothing here.
            switch (e_type)
            {
                case GIMMICK_TYPE.TresureBox:
                    OnHitTresureBox(id, gimmick);
                    break;
            }
        }

        private void OnHitTresureBox(int id, ICpFieldGimmick gimmick)
        {
            // Clearing Use lets the factory hand this object out again. Removing it from gimmicks_
            // stops its Exec calls and frees its spawn point for CheckSpawnPoint.
            gimmick.Use = false;
            CommonLoading.Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
            gimmicks_.Remove(gimmick);
            var treasure = gimmick as CpFieldGimmickTresureBox;
            // Index holds the sp_spawn_id given at creation.
            CpPhotonServerRequest.OpHitGimmickRequest(treasure.Index);
            // Primes the popup with rarity and timing before the reward arrives in
            // SetGimmickTresureBoxPopup.
            GetItemPopup.SetUp(treasure.Rarity, treasure.OpenTimeing);
        }

        public bool CheckSpawnPoint(int spawn_point)
        {
            bool flg = false;
            foreach (var g in gimmicks_)
            {
                if (g.SpawnPoint == spawn_point)
                {
                    flg = true;
                    break;
                }
            }
            return flg;
        }

        public void ShowGimmick(bool flg)
        {
            gimmick_root_.gameObject.SetActive(flg);
            // ui_root_object_ exists only after Initialize.
            ui_root_object_.SetActive(flg);
        }

        public void SetGimmickTresureBoxPopup(CpPhotonServerRequest.SpawnReward data)
        {
            // This order matters: SetUp(data) may reset the stored timing to 0, and ShowOpenEffect
            // then reads it.
            GetItemPopup.SetUp(data);
            GetItemPopup.Open(OnOpenedItemPopup);
            CommonLoading.Hide();
            GetItemPopup.ShowOpenEffect();
        }

        private void OnOpenedItemPopup()
        {
            // Runs as the callback passed to Open.
            GetItemPopup.ShowEffect();
        }

        private void OnCloseItemPopup()
        {
            GetItemPopup.Close();
        }
    }
}
