// auto-generated file

using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Unity ScriptableObject base for every table shown here; it declares no members.
    /// </summary>
    public class CpMasterTable : ScriptableObject
    {
      public CpMasterTable()
      {
      }
    }
}
