/*
 * Keeps one shared ModelSymbolTable in a static field that any caller can read or replace; it
 * stays null until something assigns it.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    public class CpSymbolTableAccessor {
        // モデルシンボルテーブル
        private static ModelSymbolTable model_symbol_table_ = null;
        public static ModelSymbolTable ModelSymbolTable {
            get { return CpSymbolTableAccessor.model_symbol_table_; }
            set { CpSymbolTableAccessor.model_symbol_table_ = value; }
        }
        
    }
}
