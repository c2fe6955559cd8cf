/*
 * An empty class that holds no state and has only a parameterless constructor.
 */
using UnityEngine;

namespace Game
{
    public class GameButtonID
    {
        public GameButtonID()
        {

        }
    }
}
