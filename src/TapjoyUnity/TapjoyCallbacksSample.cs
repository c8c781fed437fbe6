/*
 * Sample runtime callbacks whose GetFyberUserId returns an empty string.
 */
using UnityEngine;

namespace TapjoyUnity
{
    public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks
    {
        //Sample Callbacks
        public override string GetFyberUserId()
        {
            return string.Empty;
        }
    }
}
