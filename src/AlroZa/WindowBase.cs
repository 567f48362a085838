/*
 * An empty base window: the constructor and Init(args) do nothing.
 */
using AlroZa;
using UnityEngine;
using XLua;


namespace AlroZa
{
    public class WindowBase
    {
        public WindowBase()
        {
        }



        public void Init(params object[] args)
        {

        }
    }
}
