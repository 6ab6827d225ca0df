/*
 * Finds GameObjects that carry a given component type, optionally filtered by name. The three
 * FindAll overloads differ in their source: every active instance loaded, the hierarchy under a
 * parent, or a caller-supplied component list. The latter two fall back to the scene-wide search
 * when the parent or list is null. Keyword filtering then keeps names equal to any keyword (Exact)
 * or containing any keyword (Fuzzy), and any other mode value leaves the set unfiltered. The
 * per-type wrappers forward to FindAll but return null for a null parent or list instead of
 * falling back, and searches return null rather than an empty list when nothing is found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;

using GameObject = UnityEngine.GameObject;

public static class CpGameObjectUtil
{
    //==========================================================
    #region  指定した型のオブジェクトを検索
    //==========================================================
    /// <summary>
    /// 指定した型のオブジェクトを検索
    /// </summary>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAll<T>(int searchMode, params string[] keywords) where T : UnityEngine.Component
    {
        // Stays null when no component is found or no name matches, so callers must check for null
        // before using the list.
        List<GameObject> result = null;
        // FindObjectsOfType returns only components on active GameObjects, so this overload never
        // sees inactive objects.
        var allFinds = UnityEngine.GameObject.FindObjectsOfType<T>();

        //キーワードリストが指定されているか
        if (keywords != null && keywords.Length > 0)
        {
            // Starts as the unfiltered set, which is what survives when searchMode is neither
            // Exact nor Fuzzy.
            var keywordFinds = allFinds;

            //検索モード別のフィルタ処理
            if (searchMode == (int)SearchMode.Exact)
            {
                // Component.name is the GameObject's name. Example: the keyword "Btn" over objects
                // Btn, BtnOk and Label keeps only Btn here, while the Fuzzy branch below keeps Btn
                // and BtnOk.
                keywordFinds = allFinds.Where(obj => obj != null && keywords.Any(s => obj.name == s)).ToArray();
            }
            else if (searchMode == (int)SearchMode.Fuzzy)
            {
                // Fuzzy keeps a name that contains any one keyword, case-sensitively, so the
                // keywords "Btn" and "Icon" keep both BtnOk and IconBig.
                keywordFinds = allFinds.Where(obj => obj != null && keywords.Any(s => obj.name.Contains(s))).ToArray();
            }

            // There is no de-duplication, so a GameObject carrying two T components appears twice
            // in the result.
            if (keywordFinds != null && keywordFinds.Length > 0)
            {
                //絞り込んでリスト化
                result = keywordFinds.Where(sortObj => sortObj != null).Select(sortObj => sortObj.gameObject).ToList();
            }
        }
        else if (allFinds != null && allFinds.Length > 0)
        {
            //条件指定なし
            result = allFinds.Where(obj => obj != null).Select(obj => obj.gameObject).ToList();
        }

        // Null when keywords were given but matched nothing, or when no T exists at all. Passing
        // no keywords yields an empty params array, which takes the unfiltered branch.
        return result;
    }
    #endregion

    //==========================================================
    #region  指定した型のGameObjectのリストを返す
    //==========================================================
    /// <summary>
    /// 指定した型のGameObjectのリストを返す
    /// 
    /// parentGoが指定されかつ、includeInactiveがfalseかつ、非アクティブなGameObjectは検索にひっかからないので注意
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAll<T>(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords) where T : UnityEngine.Component
    {
        List<GameObject> result = null;

        // With a parent, includeInactive is honored, and the parent itself is searched as well as
        // its descendants.
        if (parentGO != null)
        {
            //指定した型のGameObjectをリスト取得
            var allFinds = parentGO.GetComponentsInChildren<T>(includeInactive);

            //キーワードリストが指定されているか
            if (keywords != null && keywords.Length > 0)
            {
                // Same filtering as the scene-wide overload; the unfiltered array survives an
                // unknown mode.
                var keywordFinds = allFinds;

                //検索モード別のフィルタ処理
                if (searchMode == (int)SearchMode.Exact)
                {
                    // Matching any single keyword is enough; keywords are alternatives, never all
                    // required.
                    keywordFinds = allFinds.Where(obj => obj != null && keywords.Any(s => obj.name == s)).ToArray();
                }
                else if (searchMode == (int)SearchMode.Fuzzy)
                {
                    keywordFinds = allFinds.Where(obj => obj != null && keywords.Any(s => obj.name.Contains(s))).ToArray();
                }

                // When the filter removes everything, the result is null rather than an empty
                // list, the same as for an empty hierarchy.
                if (keywordFinds != null && keywordFinds.Length > 0)
                {
                    //絞り込んでリスト化
                    result = keywordFinds.Where(sortObj => sortObj != null).Select(sortObj => sortObj.gameObject).ToList();
                }
            }
            else if (allFinds != null && allFinds.Length > 0)
            {
                //条件指定なし
                result = allFinds.Where(obj => obj != null).Select(obj => obj.gameObject).ToList();
            }
        }
        else
        {
            // Without a parent the search falls back to FindObjectsOfType and includeInactive has
            // no effect: FindAll<Image>(null, true) still returns only active objects.
            result = FindAll<T>(searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// 指定した型のGameObjectのリストを返す
    /// </summary>
    /// <param name="sourceList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAll<T>(List<T> sourceList = null, int searchMode = (int)SearchMode.Exact, params string[] keywords) where T : UnityEngine.Component
    {
        List<GameObject> result = null;

        if (sourceList != null)
        {
            //キーワードリストが指定されているか
            if (keywords != null && keywords.Length > 0)
            {
                // A copy of the list, kept only when searchMode is neither Exact nor Fuzzy; both
                // known modes replace it with a filtered array.
                var allFinds = sourceList.ToArray();
                //検索モード別のフィルタ処理
                if (searchMode == (int)SearchMode.Exact)
                {
                    // The null test uses Unity's overloaded equality, so entries whose component
                    // has been destroyed are skipped instead of throwing on obj.name.
                    allFinds = sourceList.Where(obj => obj != null && keywords.Any(s => obj.name == s)).ToArray();
                }
                else if (searchMode == (int)SearchMode.Fuzzy)
                {
                    allFinds = sourceList.Where(obj => obj != null && keywords.Any(s => obj.name.Contains(s))).ToArray();
                }

                // Also null when, under a known mode, the list held only destroyed components.
                if (allFinds != null && allFinds.Length > 0)
                {
                    //絞り込んでリスト化
                    result = allFinds.Where(sortObj => sortObj != null).Select(sortObj => sortObj.gameObject).ToList();
                }
            }
            else if (sourceList != null && sourceList.Count > 0)
            {
                //条件指定なし
                result = sourceList.Where(obj => obj != null).Select(obj => obj.gameObject).ToList();
            }
        }
        else
        {
            // A null list falls back to the scene-wide search over active objects, so it returns
            // matches rather than nothing.
            result = FindAll<T>(searchMode, keywords);
        }

        return result;
    }
    #endregion

    //==========================================================
    #region  各コンポーネントごとのラッパー
    //==========================================================
    #region  Canvas
    /// <summary>
    /// CanvasのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllCanvasObjects(GameObject parentGO, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        // Unlike FindAll, a null parent returns null here instead of searching the scene.
        // GetComponentsInChildren includes nested Canvases as well as the parent's own Canvas.
        if (parentGO != null)
        {
            // searchMode arrives as an int, so callers pass (int)SearchMode.Fuzzy to get substring
            // matching.
            result = FindAll<Canvas>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// CanvasのGameObjectのリストを返す
    /// </summary>
    /// <param name="canvasList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllCanvasObjects(List<Canvas> canvasList, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        // The list path filters the entries it is given, active or inactive alike, and keeps the
        // list's order.
        if (canvasList != null)
        {
            result = FindAll<Canvas>(canvasList, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  Image
    /// <summary>
    /// ImageのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllImageObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        // parentGO defaults to null, so a call with no arguments returns null rather than every
        // Image in the scene.
        if (parentGO != null)
        {
            // GetComponentsInChildren<Image> also returns components whose type derives from
            // Image.
            result = FindAll<Image>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// ImageのGameObjectのリストを返す
    /// </summary>
    /// <param name="imageList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllImageObjects(List<Image> imageList, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (imageList != null)
        {
            // A null imageList returns null; a non-null one goes through FindAll's list path,
            // which drops destroyed entries.
            result = FindAll<Image>(imageList, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  Text
    /// <summary>
    /// TextのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllTextObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        // Same contract as the Image wrapper: a null parent gives null, and matching is on the
        // GameObject name, not on the displayed text.
        List<GameObject> result = null;

        if (parentGO != null)
        {
            result = FindAll<Text>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// TextのGameObjectのリストを返す
    /// </summary>
    /// <param name="textList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllTextObjects(List<Text> textList, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (textList != null)
        {
            // Results follow the order of textList, minus non-matching and destroyed entries.
            result = FindAll<Text>(textList, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  MeshRenderer(通常メッシュ/アニメーション無しオブジェクト)
    /// <summary>
    /// MeshRenderer(通常メッシュ/アニメーション無しオブジェクト)のGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllMeshObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // SkinnedMeshRenderer is not a subclass of MeshRenderer, so skinned objects are not
            // returned here; FindAllSkinnedMeshObjects covers them.
            result = FindAll<MeshRenderer>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// MeshRenderer(通常メッシュ/アニメーション無しオブジェクト)のGameObjectのリストを返す
    /// </summary>
    /// <param name="meshList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllMeshObjects(List<MeshRenderer> meshList, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (meshList != null)
        {
            // Duplicate entries in meshList are kept, so the same GameObject can appear more than
            // once.
            result = FindAll<MeshRenderer>(meshList, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  SkinnedMeshRenderer(スキンドメッシュ/アニメーション有りオブジェクト)
    /// <summary>
    /// SkinnedMeshRenderer(スキンドメッシュ/アニメーション有りオブジェクト)のGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllSkinnedMeshObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // Results are the GameObjects holding the renderer, which may be children of a model
            // root rather than the root itself, and keywords are matched against those names.
            result = FindAll<SkinnedMeshRenderer>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// SkinnedMeshRenderer(スキンドメッシュ/アニメーション有りオブジェクト)のGameObjectのリストを返す
    /// </summary>
    /// <param name="skinnedMeshList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllSkinnedMeshObjects(List<SkinnedMeshRenderer> skinnedMeshList, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (skinnedMeshList != null)
        {
            // With no keywords, destroyed entries are dropped and the rest map to their
            // GameObjects in list order.
            result = FindAll<SkinnedMeshRenderer>(skinnedMeshList, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  Animator
    /// <summary>
    /// AnimatorのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllAnimatorObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // Each Animator under the parent, including one on the parent itself, contributes its
            // GameObject.
            result = FindAll<Animator>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }

    /// <summary>
    /// AnimatorのGameObjectのリストを返す
    /// </summary>
    /// <param name="animatorList">検索対象リスト</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindAllAnimatorObjects(List<Animator> animatorList, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (animatorList != null)
        {
            // A null animatorList returns null without touching the scene.
            result = FindAll<Animator>(animatorList, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  CpPlayerCharacter
    /// <summary>
    /// CpPlayerCharacterのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindPlayerCharacterModels(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // Only a parent-based form exists for this type, and a null parent returns null.
            result = FindAll<CpPlayerCharacter>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  CpEnemyCharacter
    /// <summary>
    /// CpEnemyCharacterのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindEnemyCharacterModels(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // A hierarchy search that honors includeInactive, with no scene-wide fallback for a
            // null parent.
            result = FindAll<CpEnemyCharacter>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  CpShadowObject
    /// <summary>
    /// CpShadowObjectのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindShadowObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // Every GameObject under the parent that holds a CpShadowObject, the parent included,
            // subject to the keyword filter.
            result = FindAll<CpShadowObject>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }
    #endregion

    #region  Pathfinder
    /// <summary>
    /// PathfinderのGameObjectのリストを返す
    /// </summary>
    /// <param name="parentGO">検索対象オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    public static List<GameObject> FindPathfinderObjects(GameObject parentGO = null, bool includeInactive = false, int searchMode = (int)SearchMode.Exact, params string[] keywords)
    {
        List<GameObject> result = null;

        if (parentGO != null)
        {
            // Pathfinder is looked up like the other types: components on parentGO and its
            // descendants, filtered by GameObject name.
            result = FindAll<Pathfinder>(parentGO, includeInactive, searchMode, keywords);
        }

        return result;
    }
    #endregion
    #endregion

    //==========================================================
    #region  各種フラグ
    /// <summary>
    /// キャラクターモデルGameObjectのリストを返すメソッドのシグネチャ指定
    /// </summary>
    /// <param name="goRoot">親オブジェクト</param>
    /// <param name="includeInactive">非アクティブなGoも対象とするか</param>
    /// <param name="searchMode">検索モード</param>
    /// <param name="keywords">キーワード</param>
    delegate List<GameObject> FindModelMethod(GameObject goRoot, bool includeInactive, int searchMode, params string[] keywords);

    /// <summary>
    /// Callers cast a member to int for the searchMode parameters. Exact is 0 and Fuzzy is 1, and
    /// any other int disables name filtering.
    /// </summary>
    public enum SearchMode
    {
        Exact,      //指定名と完全に一致
        Fuzzy,      //指定名を含む
    }
    #endregion
}
