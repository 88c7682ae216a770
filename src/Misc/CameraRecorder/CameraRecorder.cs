/*
 * Keeps a rolling buffer of recent camera frames and can write it to a folder or a zip. Start
 * sizes the capture and, if asked, creates two owned render textures, then runs an endless
 * coroutine that captures a frame each pass, either by async GPU readback of the whole screen or
 * by reading a render texture into a Texture2D. The render-texture read can be spread across
 * several Update calls through a part reader while the camera switches to the other render
 * texture. Every captured frame goes through PushFrame into the Record, which drops frames older
 * than the recording window.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Unity.Collections;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;

namespace CameraRecorders {

    public class CameraRecorder : MonoBehaviour {
        public CameraRecorder() {
        }

        /// <summary>
        /// Markers name sections in the Unity Profiler; _profileSaveFrame wraps both the
        /// synchronous save and the readback callback.
        /// </summary>
        static readonly ProfilerMarker _profileSaveFrame = new ProfilerMarker("CameraRecorder.SaveFrame");
        static readonly ProfilerMarker _profileRender = new ProfilerMarker("CameraRecorder.Render");
        static readonly ProfilerMarker _profileReadPixels = new ProfilerMarker("CameraRecorder.ReadPixel");
        static readonly ProfilerMarker _profileCreateTexture2D = new ProfilerMarker("CameraRecorder.CreateTexture2D");
        static readonly ProfilerMarker _profileCreateFrame = new ProfilerMarker("CameraRecorder.CreateFrame");
        static readonly ProfilerMarker _profilePushFrame = new ProfilerMarker("CameraRecorder.PushFrame");
        static readonly ProfilerMarker _profileEncode = new ProfilerMarker("CameraRecorder.Encode");
        static readonly ProfilerMarker _profileEncodeZip = new ProfilerMarker("CameraRecorder.EncodeZip");
        static readonly ProfilerMarker _profileDequeue = new ProfilerMarker("CameraRecorder.Dequeue");

        /// <summary>
        /// When non-empty, BasicRecordFrame reads from the active entry instead of rendering the
        /// camera into a temporary texture.
        /// </summary>
        [SerializeField]
        List<RenderTexture> _renderTextures = new List<RenderTexture>();

        /// <summary>
        /// Window length in seconds, passed with the current time to the Record after each push so
        /// older frames are trimmed.
        /// </summary>
        [SerializeField]
        float _recordSecondCount = 5f;

        /// <summary>
        /// Minimum game time between captures on the basic path; the default 1/30 gives about 30
        /// frames per second.
        /// </summary>
        [SerializeField]
        float _timeBetweenFrames = 1f / 30f;

        /// <summary>
        /// Clamped in Start to the camera's pixel width; the height is derived from it.
        /// </summary>
        [SerializeField]
        int _textureWidth = 512;

        [SerializeField]
        Camera _camera;

        [SerializeField]
        bool _enabled = true;


        /// <summary>
        /// When true, Start creates two textures and OnDestroy destroys them, so this component
        /// owns them.
        /// </summary>
        [SerializeField]
        bool _generateRenderTexture = false;

        /// <summary>
        /// Keeps the camera aspect: width 512 on a 1920x1080 camera gives RoundToInt(512 * 0.5625)
        /// = 288.
        /// </summary>
        int _textureHeight;

        /// <summary>
        /// Re-read on every pass of RecordFrames, so toggling it takes effect on the next capture.
        /// </summary>
        [SerializeField]
        bool _useGPUAsyncReadback = false;

        [SerializeField]
        bool _usePartTextureRead = true;

        /// <summary>
        /// Number of partial-read steps per capture interval: with 1/30 s and 10, a step runs once
        /// about 3.3 ms of frame time has built up.
        /// </summary>
        [SerializeField]
        float _updatePartTextureBetweenRecordRate = 10f;
        /// <summary>
        /// Time built up since the last partial-read step; reset after each step and when a read
        /// ends.
        /// </summary>
        float _updatePartTextureTime = 0f;

        [SerializeField]
        bool _debugLog = false;

        Record _lastSecondsRecord;

        int _currentlyActiveRenderTexture = 0;
        /// <summary>
        /// Pending partial read, or null when none; Update advances it and the next basic capture
        /// forces it to finish first.
        /// </summary>
        RenterTextureToTexture2DPartReader _partTextureReader;

        /// <summary>
        /// Cycles the index (0, 1, 0, … with two textures) so the camera draws into another texture
        /// while the previous one is still being read in parts.
        /// </summary>
        void SwitchCameraRenderTexture() {
            _currentlyActiveRenderTexture = (_currentlyActiveRenderTexture + 1) % _renderTextures.Count();
            _camera.targetTexture = _renderTextures[_currentlyActiveRenderTexture];
        }


        // Start is called before the first frame update
        void Start() {

            // init
            {
                // Created first so PushFrame and OnDestroy always have a buffer.
                _lastSecondsRecord = new Record();
            }

            _textureWidth = Mathf.Min(_textureWidth, _camera.pixelWidth);
            _textureHeight = Mathf.RoundToInt(_textureWidth * (_camera.pixelHeight / (float)_camera.pixelWidth));
            if (_generateRenderTexture) {
                // Two textures so one can be read in parts while the camera renders into the
                // other.
                for (int i = 0; i < 2; i++) {
                    RenderTexture rt = new RenderTexture(_textureWidth, _textureHeight, 24);
                    rt.name = "CameraRecorderRenderTexture";
                    rt.Create();
                    _renderTextures.Add(rt);
                }
                _camera.targetTexture = _renderTextures[0];

                _currentlyActiveRenderTexture = 0;
            }

            StartCoroutine(RecordFrames());
        }

        void OnDestroy() {
            // Textures assigned in the inspector are left alone; only the self-created ones are
            // destroyed.
            if (_generateRenderTexture) {
                foreach (var r in _renderTextures) {
                    GameObjectFactory.Destroy(r, 0);
                }
            }

            if(_lastSecondsRecord != null)
                _lastSecondsRecord.Dispose();

        }
        /// <summary>
        /// While disabled it polls every half second; otherwise it drives one pass of the chosen
        /// capture coroutine to its end, forwarding each yield so Unity still honours its
        /// WaitForEndOfFrame and WaitUntil.
        /// </summary>
        IEnumerator RecordFrames() {

            while (true) {
                if (!_enabled) {
                    yield return new WaitForSeconds(0.5f);
                    continue;
                }

                IEnumerator enumerator;
                if (_useGPUAsyncReadback) {
                    enumerator = GPUAsyncReadbackRecordFramesCoroutine();
                }
                else {
                    enumerator = BasicRecordFramesCoroutine();
                }

                while (enumerator.MoveNext()) {
                    yield return enumerator.Current;
                }
            }
        }

        void Update() {
            UpdatePartRender();
        }


        void CreateFrame(Texture2D texture2D) {
            var f = new FrameInfo(texture2D);
            PushFrame(f);

        }

        /// <summary>
        /// Used by the readback path, where pixels arrive as a byte array rather than a texture.
        /// </summary>
        void CreateFrame(byte[] rawData, int width, int height, GraphicsFormat graphicsFormat) {
            var f = new FrameInfo(rawData, width, height, graphicsFormat);
            PushFrame(f);
        }

        void PushFrame(FrameInfo frameInfo) {
            _lastSecondsRecord.AddFrame(frameInfo);

            _lastSecondsRecord.OnlyKeepLastSecondsSince(Time.time, _recordSecondCount);
        }

        void TerminatePartRender() {
            CreateFrame(_partTextureReader.Texture2D);
            _partTextureReader = null;
            _updatePartTextureTime = 0f;
        }

        /// <summary>
        /// Trace: with _timeBetweenFrames 1/30 and rate 10, maxTime ≈ 0.0033 s; after a 0.016 s
        /// frame, requestedPercent = 0.016 / 0.0333 ≈ 0.48 is handed to RenderAdditionalPart.
        /// </summary>
        void UpdatePartRender() {
            if (_partTextureReader == null)
                return;

            _updatePartTextureTime += Time.deltaTime;
            float maxTime = _timeBetweenFrames/_updatePartTextureBetweenRecordRate;
            if(_updatePartTextureTime >=  maxTime) {
                float requestedPercent = _updatePartTextureTime / _timeBetweenFrames;
                _partTextureReader.RenderAdditionalPart(requestedPercent);
                if(_partTextureReader.IsFinish) {
                    TerminatePartRender();
                }
                _updatePartTextureTime = 0f;
            }
        }
        float _lastRecordTime;
        /// <summary>
        /// Waits until rendering is done, then captures only if the interval has passed. A read
        /// still in progress is finished and pushed first, so frames stay in order and its reader
        /// is not overwritten.
        /// </summary>
        IEnumerator BasicRecordFramesCoroutine() {
            yield return new WaitForEndOfFrame();
            if (Time.time - _lastRecordTime >= _timeBetweenFrames) {

                if(_partTextureReader != null) {
                    if (_debugLog) {
                        Debug.Log($"Finish part (was at {_partTextureReader.Progression*100f}%");
                    }
                    _partTextureReader.FinishRender();
                    TerminatePartRender();
                }
                BasicRecordFrame();
                _lastRecordTime = Time.time;
            }
        }

        void BasicRecordFrame() {
            using var p = _profileSaveFrame.Auto();
            // Order of preference: the render texture list, then the camera rendered into a
            // temporary texture, else a warning and no frame.
            if (_renderTextures != null && _renderTextures.Count > 0) {
                SaveRenderTextureIntoFrame(_renderTextures[_currentlyActiveRenderTexture]);
            }
            else if (_camera != null) {
                RenderCameraInfoFrame(_camera);
            }
            else {
                Debug.LogWarning("No camera or render texture specified");
            }
        }

        void RenderCameraInfoFrame(Camera camera) {
            if(_usePartTextureRead) {
                Debug.LogWarning("Part read with temp render texture is not handled.");
            }
            // The finally block restores this target and releases the temporary texture even if
            // rendering or saving throws.
            var previousRenderTexture = _camera.targetTexture;
            RenderTexture temporaryRenderTexture = RenderTexture.GetTemporary(_textureWidth, _textureHeight, 24);
            try {
                _camera.targetTexture = temporaryRenderTexture;
                _camera.Render();

                SaveRenderTextureIntoFrame(temporaryRenderTexture);

            }
            finally {
                RenderTexture.ReleaseTemporary(temporaryRenderTexture);
                _camera.targetTexture = previousRenderTexture;
            }
        }
        void SaveRenderTextureIntoFrame(RenderTexture renderTexture) {

            // A new RGB24 texture without mipmaps is made for each frame and handed to the
            // FrameInfo.
            Texture2D result = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
            var partLoader = new RenterTextureToTexture2DPartReader(renderTexture, result);

            if (_usePartTextureRead == false) {

                // Reads the whole texture at once and pushes the frame immediately.
                partLoader.RenderPart(1f);
                CreateFrame(partLoader.Texture2D);
                return;
            }
            // The reader is left for Update to advance, and the camera moves to the next texture
            // so later frames do not draw over the one being read.
            _partTextureReader = partLoader;
            SwitchCameraRenderTexture();
        }

        /// <summary>
        /// Captures at full screen size rather than the recording size. The next pass starts only
        /// after request.done, so at most one readback is pending at a time; the frame itself is
        /// made in OnCompleteReadback.
        /// </summary>
        IEnumerator GPUAsyncReadbackRecordFramesCoroutine() {
            // Wait for render to finish
            yield return new WaitForEndOfFrame();
            // Screenshot it
            RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
            ScreenCapture.CaptureScreenshotIntoRenderTexture(rt);
            AsyncGPUReadbackRequest request = AsyncGPUReadback.Request(rt, 0, GraphicsFormat.R8G8B8A8_SRGB, OnCompleteReadback);
            yield return new WaitUntil(() => request.done);
            RenderTexture.ReleaseTemporary(rt);
        }
        void OnCompleteReadback(AsyncGPUReadbackRequest asyncGPUReadbackRequest) {
            using var p = _profileSaveFrame.Auto();
            // A failed readback adds no frame.
            if (asyncGPUReadbackRequest.hasError) {
                Debug.LogError("Error Capturing Screenshot: With AsyncGPUReadbackRequest.");
                return;
            }

            var data = asyncGPUReadbackRequest.GetData<byte>();
            // Copied into a managed array so the frame holds its own bytes after the callback
            // returns.
            var bytes = data.ToArray();
            CreateFrame(bytes, Screen.width, Screen.height, GraphicsFormat.R8G8B8A8_UNorm);
        }

        /// <summary>
        /// Returns the live buffer itself, so changes through it reach the recorder.
        /// </summary>
        public Record GetReadOnlyLastSecondsRecord() {
            return _lastSecondsRecord;
        }

        /// <summary>
        /// Builds a new Record from the live one; what the two share is decided by Record's copy
        /// constructor.
        /// </summary>
        public Record GetEditableLastSecondsRecord() {
            var record = new Record(_lastSecondsRecord);
            return record;
        }

        (string saveFolder, string savefilePrefix) GetSaveInfos() {
            // CreateDirectory does nothing if the folder already exists.
            string folderPath = Path.Combine(Application.persistentDataPath, "CameraRecord");
            Directory.CreateDirectory(folderPath);

            // Local time in year-day-month--hour-minute-second form; two saves within the same
            // second get the same name.
            var filename = System.DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss");
            return (folderPath, filename);
        }
        public void SaveToFile() {
            // The second value is the timestamp name, handed to Record.SaveToFile.
            var (folder, suffix) = GetSaveInfos();

            Debug.Log($"Saving recorded {_lastSecondsRecord.GetFrameCount()} frames to {folder}. Suffix: {suffix}");

            _lastSecondsRecord.SaveToFile(folder, suffix);

            Debug.Log($"Save done");
        }

        public void SaveToFileZip() {
            var (folder, fileNamewithoutExtension) = GetSaveInfos();

            Debug.Log($"Saving recorded zip {_lastSecondsRecord.GetFrameCount()} frames to {folder}. Suffix: {fileNamewithoutExtension}");

            // The same timestamp name is used for the zip, without extension.
            _lastSecondsRecord.SaveToZip(folder, fileNamewithoutExtension);

            Debug.Log($"Save done");
        }
    }
}
