/*
 * Component on a symbol model that keeps the SymbolItem it shows and the pool name it came from,
 * so handlers can read and recycle it.
 */
using UnityEngine;
using GameLogic.Config;
using GameLogic.Symbols;
using GameLogic.Scene.GameScene;
using GameLogic.Pool;
using GameLogic.Car;
using GameLogic.GameMain;

namespace GameLogic.Symbols
{
    class SCR_SymbolItem : MonoBehaviour
    {
        public ESymbolType _eSymbolType;

        public SymbolItem SymItem { get; private set; }

        public string SymbolName { get; private set; }

        public void SetSymbolInfo(SymbolItem item, string sSymbolName)
        {
            SymItem = item;
            SymbolName = sSymbolName;
        }
    }
}
