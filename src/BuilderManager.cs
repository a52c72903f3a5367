/*
 * While enabled, the manager reacts to each brick's first snap by spawning a new brick of the same
 * design and material and placing it, and it keeps the orbit camera aimed at the rooted bricks'
 * center.
 */
using System.Collections.Generic;
using UnityEngine;
using BuildingSystem;
using DG.Tweening;


public class BuilderManager : SingletonMono<BuilderManager>
{
    /// <summary>
    /// Records bricks already handled, so a repeated snap event for the same brick spawns nothing.
    /// </summary>
    public HashSet<Brick> snappedBrick;
    public CameraOrbit cameraOrbit;

    private int brickPlaced = 0;

    private void Awake()
    {
        snappedBrick = new HashSet<Brick>();
        Invoke("DelayAds", 2);
    }



    public void DelayAds()
    {
    }

    private void OnEnable()
    {
        Picker.OnBrickSnapped += OnBrickSnapped;
    }

    private void OnDisable()
    {
        // Unsubscribing here pairs with OnEnable, so a disabled manager stops receiving snap
        // events.
        Picker.OnBrickSnapped -= OnBrickSnapped;
    }

    private void Update()
    {
        // The target is recomputed every frame and handed to the camera's smooth setter.
        cameraOrbit.SmoothSetTarget(BrickManager.Instance.GetRootedBricksCenter());
    }

    private void OnBrickSnapped(Brick brick)
    {
        if(snappedBrick.Contains(brick))
        {
            return;
        }

        snappedBrick.Add(brick);

        // The new brick copies the snapped brick's design ID and material.
        GameObject brickObject = BrickSpawner.Instance.SpawnBrick(brick.brickType.designID, brick.materialID);
        BrickSpawner.Instance.SetBrickPositionFromVolume(brickObject);
        
    }
    

     

}
