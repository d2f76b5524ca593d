/*
 * Picks the photo or video player based on the type of the first file only, then hands that player
 * the whole list, the start index and the location. Dynamic files are played through the video
 * player.
 */
using System.Collections.Generic;
using CoreFramework;
using CustomExtension;
using HardwareInterface;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using HardwareInterface.Jalvator;

public class JalvatorPlayerController : PIPlayerController
{
    /// <summary>
    /// An empty list, or a first file of any other type, starts nothing and leaves
    /// _ActivePlayerController unchanged; the base version is not called.
    /// </summary>
    protected override void PlayFile(List<RawFile> files, int startindex, RawFile.LocationFlags location)
    {
        if (files.Count > 0)
        {
            RawFile file = files[0];
            if (file.getType() == RawFile.FileType.TYPE_PHOTO)
            {
                this.ViewInstance<PIPlayerView>().PhotoMode();
                _ActivePlayerController = _PhotoPlayerController;
                _PhotoPlayerController.InitAndPlay(files, startindex, location);
            }
            else if (file.getType() == RawFile.FileType.TYPE_VIDEO)
            {
                this.ViewInstance<PIPlayerView>().VideoMode();
                _ActivePlayerController = _VideoPlayerController;
                _VideoPlayerController.InitAndPlay(files, startindex, location);
            }
            else if (file.getType() == RawFile.FileType.TYPE_DYNAMIC)
            {
                // Dynamic files use video mode and the video player, following the same path as
                // TYPE_VIDEO.
                this.ViewInstance<PIPlayerView>().VideoMode();
                _ActivePlayerController = _VideoPlayerController;
                _VideoPlayerController.InitAndPlay(files, startindex, location);
            }
        }
    }
}
