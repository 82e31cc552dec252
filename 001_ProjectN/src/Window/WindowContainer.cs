/*
 * Stores window data by window type so that windows can be fetched later by their Type. Lookups of
 * an unknown type return null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProjectN.Window;

namespace ProjectN.Window
{
    /// <summary>
    /// 편의성등의 문제로 로딩 하고 쓰지 않는 윈도우들에 대한 보관을 위해 사용 된다.
    /// 별도의 해제 옵션이 없을 경우 계속 게임이 끝날때 까지 보관된다.
    /// </summary>
    public class WindowContainer
    {
        private Dictionary<Type, WindowData> containerByType;
        public WindowContainer()
        {
            this.containerByType = new Dictionary<Type, WindowData>();
        }

        public Window GetWindow(Type type)
        {
            WindowData data = null;
            if(null != containerByType)
            {
                // Returns the window held by the stored WindowData, or null when the type was
                // never added.
                if( containerByType.TryGetValue(type, out data) )
                {
                    return data.window;
                }
            }
            
            return null;
        }

        public void AddWindowData(Type type, WindowData data)
        {
            // The first data added for a type is kept; later adds for the same type are ignored.
            if( this.containerByType.ContainsKey(type) == false )
            {
                this.containerByType.Add(type, data);
            }
        }

        public WindowData GetWindowData(Type type)
        {
            WindowData data = null;
            if( null != this.containerByType )
            {
                this.containerByType.TryGetValue(type, out data);                
            }
            return data;
        }        
    }
}
