/*
 * Component whose Init method is empty, so calling it does nothing.
 */
using UnityEngine;

public class TestOnMobileController : MonoBehaviour
{
    public void Init()
    {
    }
}
