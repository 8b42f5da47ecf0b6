/*
 * Shows one sprite picked at random from ListWarning on the required Image, then resizes the Image
 * to that sprite.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CalibrationWarningUI : MonoBehaviour
{
    public Sprite[] ListWarning = null;

    public void RandomImage()
    {
        if ( ListWarning.Length == 0 )
        {
            Debug.LogError("RandomImage error: ListWarning is empty !");
            return;
        }

        Image imageComponent = GetComponent<Image>();
        
        // The integer overload excludes the maximum, so three sprites give index 0, 1 or 2.
        int randIndex = UnityEngine.Random.Range(0, ListWarning.Length);
        Sprite spriteRand = ListWarning[randIndex];
        if ( spriteRand == null )
        {
            Debug.LogError("RandomImage error: spriteRand is null !");
            return;
        }
        imageComponent.sprite = spriteRand;
        imageComponent.SetNativeSize();
    }

}
