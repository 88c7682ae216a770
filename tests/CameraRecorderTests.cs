// Camera recording: CameraRecorder keeps the last seconds of frames and saves them as JPG files or a zip.
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using CameraRecorders;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks the camera recorder under the stepped engine. Each test builds an inactive camera object
/// and sets the recorder's private fields by reflection before turning the object on. It then steps
/// engine time and reads the frame count of the record the recorder keeps. The first test also
/// saves that record twice, as separate JPG files and as one zip, both in the CameraRecord folder
/// under the test data path. It checks the file and entry counts and the decoded image size against
/// the camera's aspect.
/// </summary>
public class CameraRecorderTests : EngineTest
{
    [Fact]
    public void TheLastSecondsOfFramesAreSavedAsJpgFilesAndAsAZipOfImagesOfTheRecordedSize()
    {
        // Unity's part: the [RuntimeInitializeOnLoadMethod] that marks the main thread.
        typeof(UnityThread).GetMethod("InitializeMainThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        GameObject go = new GameObject("Main Camera");
        // The object stays inactive while the fields below are set, so the recorder's enable-time
        // code sees them once it is turned on.
        go.SetActive(false);
        CameraRecorder recorder = go.AddComponent<CameraRecorder>().Set("_camera", go.AddComponent<Camera>())
            .Set("_generateRenderTexture", true).Set("_textureWidth", 64).Set("_recordSecondCount", 1f);
        go.SetActive(true);

        // Three seconds are stepped but only one second is kept, so the count reflects the trimmed
        // record and not every rendered frame.
        Engine.StepSeconds(3);
        int frames = recorder.GetReadOnlyLastSecondsRecord().GetFrameCount();
        recorder.SaveToFile();
        recorder.SaveToFileZip();

        Assert.InRange(frames, 20, 31); // 30 frames a second, the last second kept
        string folder = Path.Combine(DataPath, "CameraRecord");
        string[] images = Directory.GetFiles(folder, "*.jpg");
        Assert.Equal(frames, images.Length);
        // No saved file name may contain "..".
        Assert.All(images, f => Assert.DoesNotContain("..", Path.GetFileName(f)));
        AssertImageOfRecordedSize(File.ReadAllBytes(images[0]), go.GetComponent<Camera>());
        using ZipArchive zip = ZipFile.OpenRead(Directory.GetFiles(folder, "*.zip").Single());
        Assert.Equal(frames, zip.Entries.Count);
        using MemoryStream entry = new MemoryStream();
        // The first zip entry is copied out and decoded the same way as the first JPG file.
        zip.Entries[0].Open().CopyTo(entry);
        AssertImageOfRecordedSize(entry.ToArray(), go.GetComponent<Camera>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ACameraOnlyRecorderWithoutRenderTexturesRecordsItsFramesThroughTheCamera()
    {
        typeof(UnityThread).GetMethod("InitializeMainThread", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        GameObject go = new GameObject("Main Camera");
        go.SetActive(false);
        // No render texture generated nor assigned: each frame is rendered from the camera into a temporary one.
        CameraRecorder recorder = go.AddComponent<CameraRecorder>().Set("_camera", go.AddComponent<Camera>())
            .Set("_textureWidth", 64).Set("_recordSecondCount", 1f).Set("_usePartTextureRead", false);
        go.SetActive(true);

        Engine.StepSeconds(2);

        Assert.InRange(recorder.GetReadOnlyLastSecondsRecord().GetFrameCount(), 20, 31);
        Assert.Empty(Engine.Errors);
    }

    private static void AssertImageOfRecordedSize(byte[] bytes, Camera camera)
    {
        Texture2D image = new Texture2D(1, 1);
        Assert.True(image.LoadImage(bytes));
        Assert.Equal(64, image.width);
        // The height follows the camera's aspect at a width of 64, so a 640x480 camera gives
        // 64*480/640 = 48.
        Assert.Equal(Mathf.RoundToInt(64 * camera.pixelHeight / (float)camera.pixelWidth), image.height);
    }
}
