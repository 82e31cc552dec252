/*
 * Holds the setup of one window type: how it is created, layered, shielded and tweened, plus its
 * live instance and state. WindowController builds one per type and changes window, numOpened and
 * state as opens and closes run.
 */
using ProjectN;
using UnityEngine;

namespace ProjectN.Window
{
    public class WindowData 
    {
        public string name;
        public bool instant;
        public ShieldType shieldType;
        public TweenType tweenType;
        public LayerType layerType;
        public bool HUDVisible;
        public bool isSingle;
        /// <summary>
        /// Opens minus closes, counted only for isSingle windows. The window shows at the first
        /// open and hides when the count returns to 0.
        /// </summary>
        public int numOpened;

        public WindowStates state;
		
        public Window window;
        public ShieldWindow shield;

        public WindowData(string name, bool instant, LayerType layerType, ShieldType shieldType, TweenType tweenType, 
            Window window, bool HUDVisible, bool isSingle)
        {
            this.name = name;
            this.instant = instant;
            this.layerType = layerType;
            this.shieldType = shieldType;
            this.tweenType = tweenType;
            this.window = window;
            this.shield = null;
            this.HUDVisible = HUDVisible;
            this.numOpened = 0;
            this.isSingle = isSingle;
            this.state = WindowStates.Close;
        }
    }
}
