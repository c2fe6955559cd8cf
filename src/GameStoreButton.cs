/*
 * Start and Update have empty bodies, so attaching this component changes nothing.
 */
using UnityEngine;

public class GameStoreButton : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
