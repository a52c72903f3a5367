/*
 * Cuts a centred rectangle out of a texture, either at once or with the result delivered through a
 * callback. Both forms read pixels from the centre; the async form then bounces through a worker
 * thread to ThreadManager, which builds the texture back on the main thread.
 */
using UnityEngine;
using System.Threading;
using System;

public class TextureUtility : MonoBehaviour
{
    // delegate for invoking on main thread, since UnityEngine limit accessing UI on worker thread
    private delegate void OnWorkerDoneHandler(Color[] pixels, int width, int height, Action<Texture2D> onComplete);

    public static Texture2D Crop(Texture2D input)
    {
        // Makes a height×height square, so a 1920×1080 input takes the block starting at x = 420,
        // y = 0; the input must be at least as wide as it is tall.
        return Crop(input, input.height, input.height);
    }

    public static Texture2D Crop(Texture2D input, int width, int height)
    {
        Texture2D cropTexture = new Texture2D(width, height);

        // The requested block must lie inside the input, since a larger width or height gives a
        // negative start offset.
        Color[] pixels = input.GetPixels(input.width / 2 - width / 2, input.height / 2 - height / 2, width, height);

        cropTexture.SetPixels(0, 0, width, height, pixels);

        cropTexture.Apply();

        return cropTexture;
    }

    public static void CropAsync(Texture2D input, Action<Texture2D> onComplete)
    {
        CropAsync(input, input.height, input.height, onComplete);
    }

    public static void CropAsync(Texture2D input, int width, int height, Action<Texture2D> onComplete)
    {
        int inputWidth = input.width;
        int inputHeight = input.height;
        // Texture calls belong on the main thread, so the pixels are read before the worker starts.
        Color[] pixels = input.GetPixels(inputWidth / 2 - width / 2, inputHeight / 2 - height / 2, width, height);

        Thread editThread = new Thread(
            new ThreadStart (()=> {
                OnWorkerDoneHandler worker = OnWorkerDone;
                ThreadManager.Instance.InvokeOnMainThread(worker, pixels, width, height, onComplete);
            })
        );
        editThread.Start();
    }

    private static void OnWorkerDone(Color[] pixels, int width, int height, Action<Texture2D> onComplete)
    {
        Texture2D cropTexture = new Texture2D(width, height);
        cropTexture.SetPixels(0, 0, width, height, pixels);
        cropTexture.Apply();

        if (onComplete != null)
        {
            Debug.Log("invoke");
            // DynamicInvoke calls the Action late-bound with the new texture as its single
            // argument.
            onComplete.DynamicInvoke(cropTexture);
        }
        else
        {
            Debug.Log("null action");
        }
    }
}
