/*
 * Spreads ability buttons over sheets, regist_button_num_ buttons per sheet, creating sheets from
 * a prefab on demand and keeping them in a circular doubly linked list. Each command-window call
 * is passed to every sheet by stepping Next Count times from First. DragRecorder tracks a
 * horizontal drag; a fast drag that never reverses counts as a flick and moves the front sheet to
 * the next or previous one. SortOrder then reparents the sheets onto the anchors, front sheet
 * first. With animation on, that switch waits until an animator state exit calls CallSortOrder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using PseudoRandom;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
//=====================================================================================
// CpBattleUIFlickAnimState
//=====================================================================================

public class CpBattleUIFlickAnimState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {}

    /// <summary>
    /// Runs when an animator state using this behaviour ends, completing any sheet switch a flick
    /// animation left pending; it acts on the CpBattleUIFlickSheet that FindObjectOfType returns.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        CpBattleUIFlickSheet sheet = FindObjectOfType<CpBattleUIFlickSheet>();
        if(null != sheet) {
            sheet.CallSortOrder();
        }
    }
}

//=====================================================================================
// CpBattleUIFlickSheet
//=====================================================================================
public class CpBattleUIFlickSheet : MonoBehaviour, CpBattleUICommandControl.ICpBattleUICommandWindow
                                                 , IBeginDragHandler
                                                 , IEndDragHandler
                                                 , IDragHandler
{
    /*****************************************************************************
    // constant
    *****************************************************************************/
    static readonly string TRIGGER_LEFTOUT = "LeftOut";
    /// <summary>
    /// Animator trigger names that CallAnimeChange sends to the outgoing and incoming sheets.
    /// </summary>
    static readonly string TRIGGER_RIGHTOUT = "RightOut";

    /*****************************************************************************
    // serialize
    *****************************************************************************/
    [SerializeField]
    private CpBattleAbilitySheet sheet_prefab_;               // シートのPrefab

    /// <summary>
    /// Threshold for the value DragRecorder.IsFlick derives from the drag; a drag must exceed it to
    /// count as a flick.
    /// </summary>
    [SerializeField]
    private float flick_border_speed_ = 1.0f;                 // 左右フリックの加速指定

    /// <summary>
    /// Slots for sheets in display order: SortOrder puts the front sheet on the first anchor and
    /// earlier sheets on later ones, reusing the last anchor when sheets outnumber anchors.
    /// </summary>
    [SerializeField]
    private List<Transform> anchor_ = new List<Transform>();  // シートをアタッチするアンカー

    /// <summary>
    /// Buttons per sheet; a button at index i goes to sheet i divided by this, so with 6, index 7
    /// lands on sheet 1. Zero or less makes both Add methods ignore every button.
    /// </summary>
    [SerializeField]
    private int regist_button_num_ = 6; // シートに登録するボタンの数

    /// <summary>
    /// When true, a flick fires animator triggers and CallSortOrder finishes the switch; when
    /// false, the switch is applied at once.
    /// </summary>
    [SerializeField]
    private bool do_animation_;         // シート変更を演出するか

    /*****************************************************************************
    // property
    *****************************************************************************/
    public int RegistButtonNum {
        get
        {
            return regist_button_num_;
        }
    }

    /*****************************************************************************
    // member
    *****************************************************************************/
    private CircularDublyLinkedList<CpBattleAbilitySheet> linked_list_ = new CircularDublyLinkedList<CpBattleAbilitySheet>();

    /// <summary>
    /// Sheet currently in front; Open sets it to First, so flicks need Open to have run.
    /// </summary>
    private CircularDoublyLinkedListNode<CpBattleAbilitySheet> current_;

    private DragRecorder drag_recorder_ = new DragRecorder();

    /// <summary>
    /// Sheet chosen by an animated flick and waiting for CallSortOrder; null when no switch is
    /// pending.
    /// </summary>
    private CircularDoublyLinkedListNode<CpBattleAbilitySheet> tmp_;

    /*****************************************************************************
    // MonoBehaviour
    *****************************************************************************/
    public void Update()
    {
        if(null != drag_recorder_) {
            // Advances the drag timer every frame, also between drags; OnBeginDrag resets it.
            drag_recorder_.Update();
        }
    }

    /*****************************************************************************
    // ICpBattleUICommandWindow
    *****************************************************************************/
    public void AddButton(CpBattleAbilityButton button)
    {
        if(null == button) { return; }

        if(0 >= regist_button_num_ ) {
            return;
        }

        // Sheet index comes from the button's own data index by integer division; GetSheet creates
        // the sheet if it does not exist yet.
        int sheet_index = button.GetData().Index / regist_button_num_;
        CpBattleAbilitySheet sheet = GetSheet(sheet_index);
        if(null == sheet) { return; }
        sheet.AddButton(button);
    }

    public void AddButtonByIndex(int index, CpBattleAbilityButton button)
    {
        if (null == button) { return; }

        if (0 >= regist_button_num_) {
            return;
        }

        // Same as AddButton, but places the button by the given index instead of its data index.
        int sheet_index = index / regist_button_num_;
        CpBattleAbilitySheet sheet = GetSheet(sheet_index);
        if (null == sheet) { return; }
        sheet.AddButton(button);
    }

    public void SetEnable(int index, CpBattleCommandButtonEnable enable)
    {
        var node = linked_list_.First;
        if(null == node) { return; }

        // The list is circular, so stepping Next exactly Count times from First reaches each sheet
        // once; every sheet gets the same index and state.
        for(int i = 0; i < linked_list_.Count; ++i) {
            node.Value.SetEnable(index, enable);
            node = node.Next;
        }
    }

    public void SetTp(int ability_id, double tp)
    {
        // Same walk as SetEnable, keyed by ability id.
        var node = linked_list_.First;
        if (null == node) { return; }

        for (int i = 0; i < linked_list_.Count; ++i) {
            node.Value.SetTp(ability_id, tp);
            node = node.Next;
        }
    }

    public void SetUseCount(int index, int used, int max)
    {
        var node = linked_list_.First;
        if (null == node) { return; }

        for (int i = 0; i < linked_list_.Count; ++i) {
            node.Value.SetUseCount(index, used, max);
            node = node.Next;
        }
    }

    public void SetLevel(int ability_id, int level)
    {
        var node = linked_list_.First;
        if (null == node) { return; }

        for (int i = 0; i < linked_list_.Count; ++i) {
            node.Value.SetLevel(ability_id, level);
            node = node.Next;
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        var node = linked_list_.First;
        if(null == node) { return; }

        // BackObjectの設定を上書き
        for(int i = 0; i < linked_list_.Count; ++i) {
            if(null == node.Value) { continue; }
            node.Value.Open();
            node.Value.SetBackObjectEnable(false);
            // 次のシートへ
            node = node.Next;
        }

        // 先頭のシートのバックオブジェクトを有効にする
        current_ = linked_list_.First;
        // The first sheet in the list becomes the front one each time the window opens.
        if(null != current_) {
            if(null != current_.Value) {
                current_.Value.SetBackObjectEnable(true);
            }

            // 表示順を入れ替える
            SortOrder(current_);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        var node = linked_list_.First;
        if(null == node) { return; }

        for(int i = 0; i < linked_list_.Count; ++i ) {
            node.Value.Close();
            node = node.Next;
        }
    }

    public void Reset()
    {
        var node = linked_list_.First;
        if(null == node) { return; }

        for(int i = 0; i < linked_list_.Count; ++i) {
            node.Value.Reset();
            node = node.Next;
        }

        // Clearing the pending node stops a later animator exit from completing a switch started
        // before the reset.
        tmp_ = null;
    }

    public void ReSizeContent(float single)
    {

    }

    public CpBattleAbilityButton GetButton(int index)
    {
        CpBattleAbilityButton button = null;
        var node = linked_list_.First;
        if(null == node) {
            return button;
        }

        // Returns the first non-null button any sheet gives for the index, searching from the
        // first sheet; null when there are no sheets or none has it.
        for(int i = 0; i < linked_list_.Count; ++i) {
            button = node.Value.GetButton(index);
            if (null != button) {
                break;
            }
            node = node.Next;
        }
        return button;
    }

    public int GetButtonMaxIndex()
    {
        int max_index = 0;
        int index = 0;

        var node = linked_list_.First;
        if(null == node) { return max_index; }

        // Largest value over all sheets; stays 0 when there are no sheets or all of them report 0
        // or less.
        for(int i = 0; i < linked_list_.Count; ++i) {
            index = node.Value.GetButtonMaxIndex();
            if(max_index < index) {
                max_index = index;
            }
            node = node.Next;
        }

        return max_index;
    }

    /*****************************************************************************
    // IDragHandler
    *****************************************************************************/
    public void OnBeginDrag(PointerEventData data)
    {
        if (null != drag_recorder_) {
            // Starts a new drag record: keeps the start position and clears direction, cancel flag
            // and timer.
            drag_recorder_.SetEventData(data);
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if(null != drag_recorder_) {
            // Once a drag reverses direction it stays cancelled until the next OnBeginDrag.
            if(!drag_recorder_.IsCancel) {
                drag_recorder_.UpdateEventData(data);
            }
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if(null != drag_recorder_) {
            // A cancelled drag, or one too slow to pass flick_border_speed_, ends without a sheet
            // switch.
            if(drag_recorder_.IsCancel) { return; }

            // フリック判定可能か
            if(!drag_recorder_.IsFlick(data, flick_border_speed_)) { return; }

            OnFlick();
        }
    }

    /*****************************************************************************
    // other
    *****************************************************************************/
    private CpBattleAbilitySheet GetSheet(int index)
    {
        // Without a prefab no sheet can be made, so both Add methods drop the button.
        if(null == sheet_prefab_) {
            return null;
        }

        // Existing sheet: walk Next index times from First.
        if(linked_list_.Count > index) {
            var node = linked_list_.First;
            for(int i = 0; i < index; ++i) {
                node = node.Next;
            }
            return node.Value;
        } else {
            // Index beyond the list: add one sheet, then recurse; this repeats until Count exceeds
            // index, so every lower index gets a sheet too. Each sheet added in one such run takes
            // the requested index in its name and anchor.
            CpBattleAbilitySheet sheet = Instantiate(sheet_prefab_);
            sheet.name = string.Format("AbilitySheet_{0}", index);

            linked_list_.Add(sheet);

            int anchor_index = index;
            // The anchor index is clamped to the last anchor; with no anchors the sheet is left
            // without a parent.
            if(anchor_index >= anchor_.Count) {
                anchor_index = anchor_.Count - 1;
            }
            if(0 <= anchor_index && 0 < anchor_.Count) {
                sheet.transform.SetParent(anchor_[anchor_index]);
                sheet.transform.localPosition = Vector3.zero;
                sheet.transform.localRotation = Quaternion.identity;
                sheet.transform.localScale = Vector3.one;
            }

            return GetSheet(index);
        }
    }

    private void OnFlick()
    {
        CircularDoublyLinkedListNode<CpBattleAbilitySheet> next = null;
        // A negative last horizontal delta, a drag to the left, moves to Next; any other value
        // moves to Prev.
        bool dir = (drag_recorder_.Direction < 0);
        if(dir) {
            next = current_.Next;
        } else {
            next = current_.Prev;
        }

        // With a single sheet its Next and Prev are still null, so the flick does nothing.
        if(null == next) { return; }

        if(!do_animation_) {
            CallNoneAnimeChenge(next);
        } else {
            CallAnimeChange(next, dir);
        }
    }

    // アニメないのパターン
    private void CallNoneAnimeChenge(CircularDoublyLinkedListNode<CpBattleAbilitySheet> next_order)
    {
        if(null != next_order) {

            // 現在のバックオブジェクトを閉じる
            if (null != current_.Value) {
                current_.Value.SetBackObjectEnable(false);
            }

            // 次のバックオブジェクトを開く
            if (null != next_order.Value) {
                next_order.Value.SetBackObjectEnable(true);
            }

            // 現在のシートを次のシートに更新する
            current_ = next_order;
        }


        // 表示順を入れ替える
        SortOrder(current_);
    }

    // アニメありのパターン
    private void CallAnimeChange(CircularDoublyLinkedListNode<CpBattleAbilitySheet> next_order, bool dir)
    {
        // Left flick: the front sheet gets LeftOut and the incoming one RightOut; a right flick
        // swaps the two.
        string current_out = TRIGGER_LEFTOUT;
        string next_out = TRIGGER_RIGHTOUT;
        if(!dir) {
            current_out = TRIGGER_RIGHTOUT;
            next_out = TRIGGER_LEFTOUT;
        }

        // 現在のシートをフェードアウトさせる
        if (null != current_.Value) {
            current_.Value.SetTrigger(current_out);
        }

        // 次のシートのアニメーションを開始させる
        if(null != next_order.Value) {
            next_order.Value.SetTrigger(next_out);
        }

        // The switch itself waits for CallSortOrder, which runs when the animator state exits.
        tmp_ = next_order;
    }

    public void CallSortOrder()
    {
        // With no switch pending, this only reapplies the anchor order for current_.
        if(null != tmp_) {
            
            // 現在のバックオブジェクトを閉じる
            if(null != current_.Value) {
                current_.Value.SetBackObjectEnable(false);
            }

            // 次のバックオブジェクトを開く
            if(null != tmp_.Value) {
                tmp_.Value.SetBackObjectEnable(true);
            }

            // 現在のシートを次のシートに更新する
            current_ = tmp_;
        }

        SortOrder(current_);
        tmp_ = null;
    }

    private void SortOrder(CircularDoublyLinkedListNode<CpBattleAbilitySheet> top)
    {
        // Walks backwards from top, giving anchors 0, 1, 2 and so on: with sheets A, B, C and B in
        // front, B, A and C go to anchors 0, 1 and 2. Extra sheets share the last anchor, and
        // anchor_[0] is read, so at least one anchor is required.
        CircularDoublyLinkedListNode<CpBattleAbilitySheet> node = top;
        int anchor_index = 0;
        int cnt = linked_list_.Count;
        for(int i = 0; i < cnt; ++i) {
            SetNodeParent(node, anchor_[anchor_index]);
            node = node.Prev;

            anchor_index++;
            if(anchor_index >= anchor_.Count) {
                anchor_index = (anchor_.Count - 1);
            }
        }
    }

    private void SetNodeParent(CircularDoublyLinkedListNode<CpBattleAbilitySheet> node, Transform parent)
    {
        if(null == node) { return; }
        if(null == node.Value) { return; }

        Transform transform = node.Value.transform;

        // Detaching first makes the reattach add the sheet as its parent's last child.
        transform.SetParent(null);
        transform.SetParent(parent);
        // Resetting the local transform puts the sheet exactly on the anchor.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    /*****************************************************************************
    // class CircularDoublyLinkedListNode<T>
    *****************************************************************************/
    public class CircularDoublyLinkedListNode<T> where T : class
    {
        /// <summary>
        /// Only CircularDublyLinkedList sets these, through the internal setters; other code can
        /// only read them.
        /// </summary>
        private T value_;
        private CircularDoublyLinkedListNode<T> next_;
        private CircularDoublyLinkedListNode<T> prev_;

        public CircularDoublyLinkedListNode()
        {
        }

        public T Value {
            get { return value_; }
        }

        public CircularDoublyLinkedListNode<T> Next {
            get { return next_; }
        }

        public CircularDoublyLinkedListNode<T> Prev {
            get { return prev_; }
        }

        internal void SetValue(T val) { value_ = val; }
        internal void SetNext(CircularDoublyLinkedListNode<T> val) { next_ = val; }
        internal void SetPrev(CircularDoublyLinkedListNode<T> val) { prev_ = val; }

        internal void Clear()
        {
            value_ = null;
            next_ = null;
            prev_ = null;
        }
    }

    /*****************************************************************************
    // class CircularDublyLinkedList<T>
    *****************************************************************************/
    public class CircularDublyLinkedList<T> where T : class
    {
        /// <summary>
        /// Nodes in the order they were added: First is index 0 and Last the newest, while the ring
        /// links live in the nodes themselves.
        /// </summary>
        private List<CircularDoublyLinkedListNode<T>> list_
            = new List<CircularDoublyLinkedListNode<T>>();

        public CircularDublyLinkedList()
        {
        }

        public int Count {
            get { return (null != list_) ? (list_.Count) : (0); }
        }

        public CircularDoublyLinkedListNode<T> First {
            get
            {
                if(null == list_) { return null; }
                if(list_.Count <= 0) { return null; }
                return list_[0];
            }
        }

        public CircularDoublyLinkedListNode<T> Last {
            get
            {
                if (null == list_) { return null; }
                if (list_.Count <= 0) { return null; }
                return list_[list_.Count - 1];
            }
        }

        /// <summary>
        /// Inserts the node between Last and First to close the ring: with nodes A and B, adding C
        /// sets C.Next to A and C.Prev to B, then A.Prev and B.Next to C. The first node added
        /// keeps null links until the second one arrives.
        /// </summary>
        public void Add(T param)
        {
            var add_node = new CircularDoublyLinkedListNode<T>();
            var first_node = First;
            var last_node = Last;

            add_node.SetValue(param);
            add_node.SetNext(first_node);
            add_node.SetPrev(last_node);

            list_.Add(add_node);

            if(null != first_node) {
                first_node.SetPrev(add_node);
            }

            if(null != last_node) {
                last_node.SetNext(add_node);
            }
        }

        public void Clear()
        {
            // Each node's value and links are nulled before the list is emptied.
            for(int i = 0; i < list_.Count; ++i) {
                list_[i].Clear();
            }
            list_.Clear();
        }

        public void Log()
        {
            for(int i = 0; i < list_.Count; ++i ) {
            }
        }
    }

    /*****************************************************************************
    // class DragRecorder
    *****************************************************************************/
    public class DragRecorder
    {
        /// <summary>
        /// Sign-bearing last nonzero horizontal delta; 0 until the first such OnDrag.
        /// </summary>
        private float direction_;
        private bool cancel_;
        private Vector2 recorde_position_ = Vector2.zero;
        /// <summary>
        /// Seconds since the drag began, advanced by the owning sheet's Update.
        /// </summary>
        private float counter_;

        public DragRecorder()
        {
        }

        public bool IsCancel
        {
            get { return cancel_; }
        }

        public float Direction
        {
            get { return direction_; }
        }

        public void SetEventData(PointerEventData data)
        {
            recorde_position_ = data.position;
            direction_ = 0.0f;
            cancel_ = false;
            counter_ = 0.0f;
        }

        public bool UpdateEventData(PointerEventData data)
        {
            if(null == data) { return false; }
            // Frames without horizontal movement neither change the direction nor cancel the drag.
            if(0.0f == data.delta.x) { return false; }

            float dir = data.delta.x;
            float old_dir = 0.0f;

            // 向きチェック
            if(direction_ != 0.0f) {
                // The product of the new and previous deltas is negative only when their signs
                // differ.
                old_dir = dir * direction_;
                // 前回と逆向きであればキャンセル扱い
                if(0.0f > old_dir) {
                    cancel_ = true;
                    return false;
                }
            }

            direction_ = dir;

            return true;
        }

        public void Update()
        {
            counter_ += Time.deltaTime;
        }

        public bool IsFlick(PointerEventData data, float flick_velocity)
        {
            if(null == data) { return false; }
            // A zero timer returns false, so no division by zero happens below.
            if(counter_ == 0.0f) { return false; }

            // Distance over time, then over time again: 30 px in 0.25 s gives 120, then 480, which
            // is compared with flick_velocity.
            float width = Math.Abs(data.position.x - recorde_position_.x) ;
            width /= counter_;  // 速度算出
            float velocity = width / counter_; // 加速度算出
            return (velocity > flick_velocity);
        }
    }
}

}
