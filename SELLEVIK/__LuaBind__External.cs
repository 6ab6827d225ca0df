/*
 * Exposes four row-data types from the Chopin tables to Lua scripts through UniLua, with one
 * sealed ICpLuaModule per type. Each module's OpenLib builds a library table that holds read-only
 * Get_ accessors and a New constructor, and sets that table as its own __index. New creates a
 * default instance and passes it to CpLuaStackControl.PushInstance under the module's name. Each
 * getter takes that instance as Lua argument 1, recovers the C# object with
 * CpLuaStackControl.ToInstance and pushes one field value. No setters are registered, so scripts
 * can read fields but cannot write them through these bindings.
 */
using System;
using UniLua;
using SELLEVIK.Chopin.Script;

/// <summary>
/// Lua binding for InformationDetailData. It registers ten field getters and New, and string fields
/// reach Lua as nil when they are null.
/// </summary>
public sealed class LuaBind_InformationDetailData : ICpLuaModule
{
   /// <summary>
   /// Module name reported to the host. __New passes the same literal to PushInstance, so a rename
   /// has to change both places.
   /// </summary>
   public string Name
   {
      get
      {
         return "InformationDetailData";
      }
   }
   /// <summary>
   /// The C# type this module wraps. Every getter below casts the recovered instance to exactly
   /// this type.
   /// </summary>
   public System.Type OriginalType
   {
      get 
      {
         return typeof(SELLEVIK.Chopin.InformationDetailTable.InformationDetailData);
      }
   }
   /// <summary>
   /// Registers the accessors and returns 1, the Lua convention for one result left on the stack:
   /// the library table.
   /// </summary>
   public int OpenLib(ILuaState lua)
   {
      NameFuncPair[] l_reg  =
      {
         new NameFuncPair("Get_InformationDetailId",Get_InformationDetailId),
         new NameFuncPair("Get_InformationId",Get_InformationId),
         new NameFuncPair("Get_InformationDetail",Get_InformationDetail),
         new NameFuncPair("Get_LinkBtnLabel",Get_LinkBtnLabel),
         new NameFuncPair("Get_Link",Get_Link),
         new NameFuncPair("Get_CreateTime",Get_CreateTime),
         new NameFuncPair("Get_CreateUserId",Get_CreateUserId),
         new NameFuncPair("Get_UpdateTime",Get_UpdateTime),
         new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId),
         new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg),
         new NameFuncPair("New",__New)
      };
      // Creates a new table that holds every name/function pair in l_reg. The table is now at the
      // top of the stack.
      lua.L_NewLib(l_reg);
      // Pushes a second reference to the same table so the next call can consume it and still
      // leave the original on the stack.
      lua.PushValue(-1);
      // Stores the copy as the table's own __index field and pops it. If the table is used as a
      // metatable, lookups such as obj:Get_Link() then resolve to the functions registered here.
      lua.SetField(-2,"__index");
      return 1;
   }
   /// <summary>
   /// Lua-callable constructor that ignores its arguments. It wraps a freshly constructed instance
   /// with default field values and returns 1 for the single pushed object.
   /// </summary>
   public static int __New(ILuaState lua)
   {
      CpLuaStackControl.PushInstance(lua, "InformationDetailData", new SELLEVIK.Chopin.InformationDetailTable.InformationDetailData());
      return 1;
   }
   private static int Get_InformationDetailId(ILuaState lua)
   {
      // 関数 InformationDetailData.InformationDetailId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_InformationDetailId is function not static.");}
      // Argument 1 is the self value. Colon-call syntax, obj:Get_InformationDetailId(), supplies
      // it automatically. A dot call with no argument, such as
      // InformationDetailData.Get_InformationDetailId(), fails the table check above and raises
      // the error instead.
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      lua.PushInteger(l_instance.InformationDetailId);
      return 1;
   }
   private static int Get_InformationId(ILuaState lua)
   {
      // 関数 InformationDetailData.InformationId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_InformationId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      lua.PushInteger(l_instance.InformationId);
      return 1;
   }
   private static int Get_InformationDetail(ILuaState lua)
   {
      // 関数 InformationDetailData.InformationDetail が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_InformationDetail is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      // A null .NET string has no Lua string form, so the getter pushes nil for it. Lua code must
      // test for nil rather than for an empty string.
      if((null != l_instance.InformationDetail))
      {
         lua.PushString(l_instance.InformationDetail);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_LinkBtnLabel(ILuaState lua)
   {
      // 関数 InformationDetailData.LinkBtnLabel が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_LinkBtnLabel is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      if((null != l_instance.LinkBtnLabel))
      {
         lua.PushString(l_instance.LinkBtnLabel);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_Link(ILuaState lua)
   {
      // 関数 InformationDetailData.Link が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_Link is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      if((null != l_instance.Link))
      {
         lua.PushString(l_instance.Link);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_CreateTime(ILuaState lua)
   {
      // 関数 InformationDetailData.CreateTime が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_CreateTime is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      // CreateTime is converted to ulong and pushed with PushUInt64 rather than PushInteger,
      // unlike the id fields. UpdateTime below follows the same path.
      lua.PushUInt64((ulong)l_instance.CreateTime);
      return 1;
   }
   private static int Get_CreateUserId(ILuaState lua)
   {
      // 関数 InformationDetailData.CreateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_CreateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      // In this type CreateUserId and UpdateUserId go out as integers. The other three types push
      // their user-id fields as strings, so the same field name carries a different Lua type
      // depending on the table.
      lua.PushInteger(l_instance.CreateUserId);
      return 1;
   }
   private static int Get_UpdateTime(ILuaState lua)
   {
      // 関数 InformationDetailData.UpdateTime が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_UpdateTime is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      lua.PushUInt64((ulong)l_instance.UpdateTime);
      return 1;
   }
   private static int Get_UpdateUserId(ILuaState lua)
   {
      // 関数 InformationDetailData.UpdateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_UpdateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      lua.PushInteger(l_instance.UpdateUserId);
      return 1;
   }
   private static int Get_DeleteFlg(ILuaState lua)
   {
      // 関数 InformationDetailData.DeleteFlg が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_DeleteFlg is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.InformationDetailTable.InformationDetailData;
      // DeleteFlg is pushed as a plain integer, not a Lua boolean. Scripts must compare it
      // numerically, because in Lua both 0 and 1 are truthy.
      lua.PushInteger(l_instance.DeleteFlg);
      return 1;
   }
}

/// <summary>
/// Lua binding for ItemDropData. It follows the same layout as the module above, with nine getters
/// plus New.
/// </summary>
public sealed class LuaBind_ItemDropData : ICpLuaModule
{
   /// <summary>
   /// Also passed verbatim to PushInstance in __New below.
   /// </summary>
   public string Name
   {
      get
      {
         return "ItemDropData";
      }
   }
   public System.Type OriginalType
   {
      get 
      {
         return typeof(SELLEVIK.Chopin.ItemDropTable.ItemDropData);
      }
   }
   public int OpenLib(ILuaState lua)
   {
      // Every name registered here becomes a key in the library table. A getter that is defined in
      // the class but left out of this array is unreachable from Lua.
      NameFuncPair[] l_reg  =
      {
         new NameFuncPair("Get_ItemDropId",Get_ItemDropId),
         new NameFuncPair("Get_ItemDropGroupId",Get_ItemDropGroupId),
         new NameFuncPair("Get_GroupRarityId",Get_GroupRarityId),
         new NameFuncPair("Get_TypeId",Get_TypeId),
         new NameFuncPair("Get_ItemId",Get_ItemId),
         new NameFuncPair("Get_Lot",Get_Lot),
         new NameFuncPair("Get_CreateUserId",Get_CreateUserId),
         new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId),
         new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg),
         new NameFuncPair("New",__New)
      };
      lua.L_NewLib(l_reg);
      // Same self-referencing __index step as in every OpenLib in this file: duplicate the table,
      // then store the duplicate under __index.
      lua.PushValue(-1);
      lua.SetField(-2,"__index");
      return 1;
   }
   public static int __New(ILuaState lua)
   {
      // The instance is pushed under "ItemDropData", which matches Name.
      CpLuaStackControl.PushInstance(lua, "ItemDropData", new SELLEVIK.Chopin.ItemDropTable.ItemDropData());
      return 1;
   }
   private static int Get_ItemDropId(ILuaState lua)
   {
      // 関数 ItemDropData.ItemDropId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_ItemDropId is function not static.");}
      // Same self-instance recovery as the other getters. Each integer id below is pushed with
      // PushInteger.
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      lua.PushInteger(l_instance.ItemDropId);
      return 1;
   }
   private static int Get_ItemDropGroupId(ILuaState lua)
   {
      // 関数 ItemDropData.ItemDropGroupId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_ItemDropGroupId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      lua.PushInteger(l_instance.ItemDropGroupId);
      return 1;
   }
   private static int Get_GroupRarityId(ILuaState lua)
   {
      // 関数 ItemDropData.GroupRarityId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_GroupRarityId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      lua.PushInteger(l_instance.GroupRarityId);
      return 1;
   }
   private static int Get_TypeId(ILuaState lua)
   {
      // 関数 ItemDropData.TypeId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_TypeId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      lua.PushInteger(l_instance.TypeId);
      return 1;
   }
   private static int Get_ItemId(ILuaState lua)
   {
      // 関数 ItemDropData.ItemId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_ItemId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      lua.PushInteger(l_instance.ItemId);
      return 1;
   }
   private static int Get_Lot(ILuaState lua)
   {
      // 関数 ItemDropData.Lot が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_Lot is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      // Lot is pushed as an integer like the id fields. Nothing in this binding interprets its
      // value.
      lua.PushInteger(l_instance.Lot);
      return 1;
   }
   private static int Get_CreateUserId(ILuaState lua)
   {
      // 関数 ItemDropData.CreateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_CreateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      // Here CreateUserId is a string, so a null value becomes nil. Compare InformationDetailData,
      // where the field with the same name is pushed as an integer.
      if((null != l_instance.CreateUserId))
      {
         lua.PushString(l_instance.CreateUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_UpdateUserId(ILuaState lua)
   {
      // 関数 ItemDropData.UpdateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_UpdateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      // UpdateUserId follows the same null-to-nil rule as CreateUserId in this type.
      if((null != l_instance.UpdateUserId))
      {
         lua.PushString(l_instance.UpdateUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_DeleteFlg(ILuaState lua)
   {
      // 関数 ItemDropData.DeleteFlg が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_DeleteFlg is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropTable.ItemDropData;
      // Integer flag, pushed unchanged. Scripts compare it numerically.
      lua.PushInteger(l_instance.DeleteFlg);
      return 1;
   }
}

/// <summary>
/// Lua binding for ItemDropRarityData, which exposes five getters plus New. It shares the getter
/// names Get_ItemDropId, Get_Lot and the user-id getters with ItemDropData, but each module
/// registers its own functions and casts to its own type.
/// </summary>
public sealed class LuaBind_ItemDropRarityData : ICpLuaModule
{
   /// <summary>
   /// Module name, repeated as the type name in __New.
   /// </summary>
   public string Name
   {
      get
      {
         return "ItemDropRarityData";
      }
   }
   public System.Type OriginalType
   {
      get 
      {
         return typeof(SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData);
      }
   }
   public int OpenLib(ILuaState lua)
   {
      // The shortest registration list in the file. No getter for a rarity or group field is
      // registered here.
      NameFuncPair[] l_reg  =
      {
         new NameFuncPair("Get_ItemDropId",Get_ItemDropId),
         new NameFuncPair("Get_Lot",Get_Lot),
         new NameFuncPair("Get_CreateUserId",Get_CreateUserId),
         new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId),
         new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg),
         new NameFuncPair("New",__New)
      };
      lua.L_NewLib(l_reg);
      // Duplicates the library table so SetField can pop the copy and leave the original to be
      // returned.
      lua.PushValue(-1);
      lua.SetField(-2,"__index");
      return 1;
   }
   public static int __New(ILuaState lua)
   {
      // Default-constructed instance, pushed under the module name. Field values come from the C#
      // type's own initialisation.
      CpLuaStackControl.PushInstance(lua, "ItemDropRarityData", new SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData());
      return 1;
   }
   private static int Get_ItemDropId(ILuaState lua)
   {
      // 関数 ItemDropRarityData.ItemDropId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_ItemDropId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData;
      // Pushes ItemDropId as an integer. The value is read from this rarity row, not looked up in
      // ItemDropData.
      lua.PushInteger(l_instance.ItemDropId);
      return 1;
   }
   private static int Get_Lot(ILuaState lua)
   {
      // 関数 ItemDropRarityData.Lot が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_Lot is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData;
      lua.PushInteger(l_instance.Lot);
      return 1;
   }
   private static int Get_CreateUserId(ILuaState lua)
   {
      // 関数 ItemDropRarityData.CreateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_CreateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData;
      // Null string becomes nil. Otherwise the user id is pushed as a Lua string.
      if((null != l_instance.CreateUserId))
      {
         lua.PushString(l_instance.CreateUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_UpdateUserId(ILuaState lua)
   {
      // 関数 ItemDropRarityData.UpdateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_UpdateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData;
      // Same null handling as CreateUserId above.
      if((null != l_instance.UpdateUserId))
      {
         lua.PushString(l_instance.UpdateUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_DeleteFlg(ILuaState lua)
   {
      // 関数 ItemDropRarityData.DeleteFlg が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_DeleteFlg is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemDropRarityTable.ItemDropRarityData;
      // Integer flag, pushed as is.
      lua.PushInteger(l_instance.DeleteFlg);
      return 1;
   }
}

/// <summary>
/// Lua binding for ItemKindData. It is the only module here that also exposes DeleteTime and
/// DeleteUserId, with nine getters plus New.
/// </summary>
public sealed class LuaBind_ItemKindData : ICpLuaModule
{
   public string Name
   {
      get
      {
         return "ItemKindData";
      }
   }
   public System.Type OriginalType
   {
      get 
      {
         // Getters in this class cast to this type. If another type is passed as self, the as cast
         // yields null.
         return typeof(SELLEVIK.Chopin.ItemKindTable.ItemKindData);
      }
   }
   public int OpenLib(ILuaState lua)
   {
      // Registration order does not matter. The functions are looked up by name in the resulting
      // table.
      NameFuncPair[] l_reg  =
      {
         new NameFuncPair("Get_ItemKindId",Get_ItemKindId),
         new NameFuncPair("Get_ItemKindName",Get_ItemKindName),
         new NameFuncPair("Get_CreateTime",Get_CreateTime),
         new NameFuncPair("Get_CreateUserId",Get_CreateUserId),
         new NameFuncPair("Get_UpdateTime",Get_UpdateTime),
         new NameFuncPair("Get_UpdateUserId",Get_UpdateUserId),
         new NameFuncPair("Get_DeleteTime",Get_DeleteTime),
         new NameFuncPair("Get_DeleteUserId",Get_DeleteUserId),
         new NameFuncPair("Get_DeleteFlg",Get_DeleteFlg),
         new NameFuncPair("New",__New)
      };
      lua.L_NewLib(l_reg);
      // Same __index self-reference step as in every OpenLib in this file.
      lua.PushValue(-1);
      lua.SetField(-2,"__index");
      return 1;
   }
   public static int __New(ILuaState lua)
   {
      // Wraps a new default ItemKindData under the name "ItemKindData".
      CpLuaStackControl.PushInstance(lua, "ItemKindData", new SELLEVIK.Chopin.ItemKindTable.ItemKindData());
      return 1;
   }
   private static int Get_ItemKindId(ILuaState lua)
   {
      // 関数 ItemKindData.ItemKindId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_ItemKindId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      lua.PushInteger(l_instance.ItemKindId);
      return 1;
   }
   private static int Get_ItemKindName(ILuaState lua)
   {
      // 関数 ItemKindData.ItemKindName が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_ItemKindName is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      // ItemKindName is the only descriptive text field in this type. It becomes nil when null.
      if((null != l_instance.ItemKindName))
      {
         lua.PushString(l_instance.ItemKindName);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_CreateTime(ILuaState lua)
   {
      // 関数 ItemKindData.CreateTime が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_CreateTime is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      // Timestamp path: the value is converted to ulong and pushed with PushUInt64, the same as
      // UpdateTime and DeleteTime below.
      lua.PushUInt64((ulong)l_instance.CreateTime);
      return 1;
   }
   private static int Get_CreateUserId(ILuaState lua)
   {
      // 関数 ItemKindData.CreateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_CreateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      // User-id fields in this type are strings, so each one goes through a null check before
      // PushString.
      if((null != l_instance.CreateUserId))
      {
         lua.PushString(l_instance.CreateUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_UpdateTime(ILuaState lua)
   {
      // 関数 ItemKindData.UpdateTime が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_UpdateTime is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      lua.PushUInt64((ulong)l_instance.UpdateTime);
      return 1;
   }
   private static int Get_UpdateUserId(ILuaState lua)
   {
      // 関数 ItemKindData.UpdateUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_UpdateUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      if((null != l_instance.UpdateUserId))
      {
         lua.PushString(l_instance.UpdateUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_DeleteTime(ILuaState lua)
   {
      // 関数 ItemKindData.DeleteTime が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_DeleteTime is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      // DeleteTime uses the same ulong conversion and PushUInt64 path as the other time fields.
      lua.PushUInt64((ulong)l_instance.DeleteTime);
      return 1;
   }
   private static int Get_DeleteUserId(ILuaState lua)
   {
      // 関数 ItemKindData.DeleteUserId が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_DeleteUserId is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      // DeleteUserId is a string with the same null-to-nil rule as the create and update user ids.
      if((null != l_instance.DeleteUserId))
      {
         lua.PushString(l_instance.DeleteUserId);
      }
      else
      {
         lua.PushNil();
      }
      return 1;
   }
   private static int Get_DeleteFlg(ILuaState lua)
   {
      // 関数 ItemKindData.DeleteFlg が static では無いため使用不可
      if(lua.IsTable(1)==false)
      { return lua.L_Error("Get_DeleteFlg is function not static.");}
      var l_instance = CpLuaStackControl.ToInstance(lua, 1) as SELLEVIK.Chopin.ItemKindTable.ItemKindData;
      // Last getter in the file. DeleteFlg is pushed as an integer, consistent with the other
      // three types.
      lua.PushInteger(l_instance.DeleteFlg);
      return 1;
   }
}
