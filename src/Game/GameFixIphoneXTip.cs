/*
 * Shifts this object's local Y by a given amount, but only when GameGlobalData.IsSafeArea()
 * reports true.
 */
using UnityEngine;

namespace Game
{
    public class GameFixIphoneXTip : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            if (GameGlobalData.IsSafeArea())
            {

            }
            
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetIphoneXPosY(float addY)
        {
            if (GameGlobalData.IsSafeArea())
            {
                // The offset is added to the current Y, so repeated calls accumulate.
                transform.SetLocal_Y(transform.localPosition.y + addY);
            }
        }

    }
}
