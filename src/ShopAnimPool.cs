/*
 * MonoBehaviour with one coroutine that only waits the given number of seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopAnimPool : MonoBehaviour
{
    private IEnumerator DistributeInstantiate(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
}
