/*
 * Shows pop-up labels for status ailments on battle characters, one label at a time per character.
 * AddStatus appends a request to that character's queue and, when it is the only one, GenerateUI
 * shows it at once; when a label's animation ends, the queue drops its head and shows the next.
 * Labels are pooled in two lists chosen by the ailment group's type, reusing inactive ones before
 * instantiating the prefab. Positions come from projecting the model's UILocator, or its root,
 * through the battle camera into this RectTransform. Emptied queues are removed in LateUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleUIStatusLabelContainer : CpBattleUIBase
    {
        [SerializeField]
        private GameObject status_label_ = null;
        [SerializeField]
        private RectTransform rect_trans_ = null;
        private CpBattleLuaPartyContainer party_ = null;
        private CpUICamera ui_camera_ = null;
        /// <summary>
        /// Label pools, split by the ailment group's type; each starts with room for 8.
        /// </summary>
        List<CpBattleUIStatusLabel> good_container_ = new List<CpBattleUIStatusLabel>(8);
        List<CpBattleUIStatusLabel> bad_container_ = new List<CpBattleUIStatusLabel>(8);
        /// <summary>
        /// One queue per target ID, created on demand by GetRequestData.
        /// </summary>
        List<StatusRequestQueue> status_queue_ = new List<StatusRequestQueue>();

        /// <summary>
        /// One pending label: the ailment to show and the regist flag passed to the label's Open.
        /// </summary>
        public class RequestData{
            public bool regist_;
            public int ailmentid_ = -1;

            public RequestData(int ailmentid, bool regist){
                ailmentid_ = ailmentid;
                regist_ = regist;
            }
        }

        /// <summary>
        /// The head of request_ is the label on screen; it stays queued until its animation
        /// finishes, so new requests wait behind it.
        /// </summary>
        public class StatusRequestQueue
        {
            public CpBattleUIStatusLabelContainer container_;
            public long target_id_ = -1;
            public Queue<RequestData> request_ = new Queue<RequestData>();

            public StatusRequestQueue(long id)
            {
                target_id_ = id;
            }

            /// <summary>
            /// Unhooks itself first, so a pooled label reused for another request does not call
            /// back into this queue.
            /// </summary>
            public void OnFinishAnimation(CpBattleUIStatusLabel label)
            {
                label.OnFinishAnimation -= OnFinishAnimation;
                Next();
            }

            /// <summary>
            /// Removes the finished head, then shows the new head if there is one. Each shown
            /// request reaches Next once, from OnFinishAnimation or from a skip in GenerateUI.
            /// </summary>
            public void Next()
            {
                if (request_.Count > 0)
                {
                    request_.Dequeue();
                }

                if (request_.Count > 0)
                {
                    RequestData data = request_.Peek();
                    container_.GenerateUI(this, data.ailmentid_, data.regist_);
                }
            }

            /// <summary>
            /// With the queue cleared, a later OnFinishAnimation finds nothing to dequeue, so the
            /// null container_ is never reached.
            /// </summary>
            public void Reset()
            {
                request_.Clear();
                container_ = null;
            }
        }

        void Start()
        {
            party_ = FindObjectOfType<CpBattleLuaPartyContainer>();
            ui_camera_ = FindObjectOfType<CpUICamera>();
        }

        /// <summary>
        /// Resets every pooled label and queue, then forgets the queues; the labels stay in the
        /// pools.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < good_container_.Count; ++i)
            {
                good_container_[i].Reset();
            }

            for (int i = 0; i < bad_container_.Count; ++i)
            {
                bad_container_[i].Reset();
            }

            for (int i = 0; i < status_queue_.Count; ++i)
            {
                status_queue_[i].Reset();
            }

            status_queue_.Clear();
        }

        /// <summary>
        /// A null target yields no queue, so the call returns before the null check below.
        /// </summary>
        public void AddStatus(CpBattleCharaAccessor target, int groupid, int ailmentid, bool regist)
        {
            StatusRequestQueue request = target != null ? GetRequestData(target) : null;
            if (request == null)
                return;

            if(target == null)
            {
                request.request_.Clear();
                return;
            }

            // Groups with IconShow 0 are filtered out before queuing; GenerateUI checks again
            // using the group of the ailment itself.
            StatusAilmentGroupTable.StatusAilmentGroupData ail_group_data = CpAilmentTableAccessor.GetStatusAilmentGroupData(groupid);
            if(ail_group_data.IconShow == 0)
                return;

            request.request_.Enqueue(new RequestData(ailmentid, regist));

            // A count of 1 means nothing is on screen for this target, so the new entry is shown
            // now; otherwise it waits for Next.
            if(request.request_.Count == 1)
            {
                GenerateUI(request, ailmentid, regist);
            }
        }

        void LateUpdate()
        {
            // Queues with no requests are removed once per frame; a later AddStatus for the same
            // target creates a fresh one.
            status_queue_.RemoveAll(x => x.request_.Count == 0);
        }

        void GenerateUI(StatusRequestQueue request, int ailmentid, bool regist)
        {
            // The target is looked up again by ID; if it no longer resolves, the whole queue is
            // dropped and LateUpdate removes it.
            CpBattleCharaAccessor target = party_.GetCharacterByID(request.target_id_);
            if (target == null)
            {
                request.request_.Clear();
                return;
            }

            StatusAilmentTable.StatusAilmentData ailment_data = CpAilmentTableAccessor.GetStatusAilmentData(ailmentid);
            // These early returns drop the head entry and move on, so that target's queue keeps
            // advancing.
            if (ailment_data == null)
            {
                request.Next();
                return;
            }

            StatusAilmentGroupTable.StatusAilmentGroupData ail_group_data = CpAilmentTableAccessor.GetStatusAilmentGroupData(ailment_data.StatusAilmentGroupId);
            if (ail_group_data.IconShow == 0)
            {
                request.Next();
                return;
            }

            CpBattleUIStatusLabel status_label = GetLabel(ail_group_data.Type);
            // The queue's handler is attached before Open, so the end of the animation advances
            // this target's queue.
            status_label.OnFinishAnimation += request.OnFinishAnimation;

            Vector3 position = CalcPosition(target);
            status_label.Open(ailment_data.Name, position, regist);
        }

        /// <summary>
        /// Type 1 selects the good pool; every other value goes to the bad pool.
        /// </summary>
        bool CheckGoodLabel(int type)
        {
            return type == 1;
        }

        CpBattleUIStatusLabel GetLabel(int type)
        {
            CpBattleUIStatusLabel status_label = null;
            if (CheckGoodLabel(type))
            {
                status_label = CreateLabel(ref good_container_, ref status_label_, true);
            }
            else
            {
                status_label = CreateLabel(ref bad_container_, ref status_label_, false);
            }
            return status_label;
        }

        /// <summary>
        /// Both pools instantiate the same prefab. A label counts as free when its GameObject is
        /// inactive, and status_up is set on every get because a pooled label may come from an
        /// earlier use.
        /// </summary>
        CpBattleUIStatusLabel CreateLabel(ref List<CpBattleUIStatusLabel> container, ref GameObject prefab, bool status_up)
        {
            CpBattleUIStatusLabel label = null;
            GameObject label_object = null;
            label = container.Find(x => { return !x.gameObject.activeSelf; });
            if (label == null)
            {
                label_object = Instantiate(prefab);
                label = label_object.GetComponent<CpBattleUIStatusLabel>();
                container.Add(label);
                // New labels get this transform as their Root.
                label.Root = transform;
            }

            label.StatusUp = status_up;

            return label;
        }


        Vector3 CalcPosition(CpBattleCharaAccessor target)
        {
            // ui_camera_ is fetched again if Start found none.
            if(ui_camera_ == null)
            {
                ui_camera_ = FindObjectOfType<CpUICamera>();
            }

            CpBattleCharaModelControl control = target.GetModelControl();
            GameObject model_object = control.GetModelObject();
            Camera bat_camera = Parent.BattleCamera.GetCamera();
            Vector3 ret = Vector3.zero;

            // Falls back to the model root when the model has no child named UILocator.
            Transform locator = CpUtility.FindTransform(model_object.transform, "UILocator");
            if(locator == null)
            {
                locator = model_object.transform;
            }

            // World to screen through the battle camera, then screen to a local point in
            // rect_trans_ through the UI camera; z of the result stays 0.
            Vector2 wtsp = RectTransformUtility.WorldToScreenPoint(bat_camera, locator.position);
            Vector2 loca_pos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect_trans_, wtsp, ui_camera_.UICamera, out loca_pos);

            ret.x = loca_pos.x;
            ret.y = loca_pos.y;

            return ret;
        }
        /// <summary>
        /// Finds the queue for the target's ID or creates one, linking it to this container so Next
        /// can call GenerateUI.
        /// </summary>
        StatusRequestQueue GetRequestData(CpBattleCharaAccessor target)
        {
            StatusRequestQueue queue = status_queue_.Find(x => x.target_id_ == target.GetID());
            if(queue == null)
            {
                queue = new StatusRequestQueue(target.GetID());
                queue.container_ = this;
                status_queue_.Add(queue);
            }

            return queue;
        }
    }
}
