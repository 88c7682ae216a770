/*
 * Holds one captured frame, first as raw pixels from a texture or a byte array, then as JPG bytes
 * produced on a background thread. Each pixel-based frame is queued to a static worker that
 * encodes it under the frame's lock and then drops the raw data, passing any texture to the main
 * thread for destruction. GetEncodedBytes serves saving and rebuilding a texture, encoding on
 * demand if the worker has not reached the frame yet. A reference count decides when the frame is
 * marked disposed, after which the worker skips it.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering;
using System.Linq;
using UnityEngine.Experimental.Rendering;
using Unity.Profiling;

namespace CameraRecorders {

    /// <summary>
    /// A single task started with the class polls the queue, sleeping 0.1 s when it is empty, and
    /// encodes frames in arrival order for the lifetime of the process.
    /// </summary>
    internal static class FrameInfoBackgroundPNGEncoder {

        static Task _task;
        static ConcurrentQueue<FrameInfo> _framesToConverts;

        static FrameInfoBackgroundPNGEncoder() {
            _task = Task.Run(Loop);
            _framesToConverts = new ConcurrentQueue<FrameInfo>();
        }

        static void Loop() {
            while (true) {
                if (!_framesToConverts.Any()) {
                    Task.Delay(System.TimeSpan.FromSeconds(0.1)).Wait();
                }

                if (_framesToConverts.TryDequeue(out var f)) {
                    if (f.Disposed == false) {
                        f.__TryDoEncodeToPng();
                    }
                }
            }
        }

        internal static void Queue(FrameInfo frameInfo) {
            _framesToConverts.Enqueue(frameInfo);
        }
    }

    public class FrameInfo {

        /// <summary>
        /// Matches the JPG encoding done in GetEncodedBytes.
        /// </summary>
        public const string ImageSuffixe = ".jpg";

        float _birthTime;
        /// <summary>
        /// Starts at one for frames built from pixels; the encoded-bytes constructor leaves it at
        /// zero.
        /// </summary>
        int _referenceCount;

        byte[] _encodedBytes;
        int _width, _height;

        /// <summary>
        /// Nullable because only texture-based frames set it; cleared once encoding succeeds.
        /// </summary>
        NativeArray<byte>? _rawData;
        byte[] _rawDataArray;
        UnityEngine.Texture _texture;
        GraphicsFormat _graphicsFormat;

        bool _disposed;
        readonly object _lock = new object();

        public bool Disposed { get => _disposed; }
        public int Width { get => _width; }
        public int Height { get => _height; }

        System.Exception _encodeToPngException;

        /// <summary>
        /// Reads Time.time and is asserted to run on the main thread; the creator holds the first
        /// reference.
        /// </summary>
        FrameInfo() {
            Assert.AreEqual(UnityThread.InMainThread, true);
            _birthTime = Time.time;
            _referenceCount = 0;

            AddReference();
        }
        public FrameInfo(Texture2D texture): this()
        {
            using var p = _profileConstructor.Auto();

            _width = texture.width;
            _height = texture.height;
            _graphicsFormat = texture.graphicsFormat;
            _texture = texture;
            // This native view depends on the texture, so _texture is kept until encoding ends.
            _rawData = texture.GetRawTextureData<byte>();

            FrameInfoBackgroundPNGEncoder.Queue(this);
        }

        public FrameInfo(byte[] rawData, int width, int height, GraphicsFormat graphicsFormat): this() {
            _rawDataArray = rawData;

            _width = width;
            _height = height;
            _graphicsFormat = graphicsFormat;

            FrameInfoBackgroundPNGEncoder.Queue(this);

        }

        /// <summary>
        /// Builds a frame from already encoded bytes; it skips the thread assertion and the encoder
        /// queue.
        /// </summary>
        public FrameInfo(float birthTime, int width, int height, byte[] pngBytes) {
            _birthTime = birthTime;
            _width = width;
            _height = height;
            _encodedBytes = pngBytes;
        }

        /// <summary>
        /// Runs on the encoder thread. The lock keeps a dispose from landing between the check and
        /// the encode. The texture is handed to a main-thread destroy list instead of being
        /// destroyed here, and an exception is stored for GetOrGenerateTexture to report.
        /// </summary>
        internal void __TryDoEncodeToPng() {
            lock (_lock) {
                if (_disposed)
                    return;
                try {
                    _encodedBytes = GetEncodedBytes();
                    _rawData = null;
                    _rawDataArray = null;
                    if (_texture != null) {
                        Globals.Instance.ObjectsToDestroyOnMainThread.Add(_texture);
                        _texture = null;
                    }
                }
                catch(System.Exception e) {
                    _encodeToPngException = e;
                }
            }
        }
        /// <summary>
        /// Returns the cached bytes if present; otherwise encodes at quality 20 without caching, so
        /// a call before the worker finishes re-encodes each time. The lock is re-entrant, so the
        /// call from __TryDoEncodeToPng does not block.
        /// </summary>
        public byte[] GetEncodedBytes() {
            lock (_lock) {
                if(_encodedBytes != null)
                    return _encodedBytes;

                var data = _rawDataArray;
                if (data == null)
                    data = _rawData.Value.ToArray();

                return ImageConversion.EncodeArrayToJPG(data, _graphicsFormat, (uint)_width, (uint)_height, 0, 20);
            }
        }

        static readonly ProfilerMarker _profileConstructor = new ProfilerMarker("FrameInfo.Constructor");
        static readonly ProfilerMarker _profileCreateTask = new ProfilerMarker("FrameInfo.CreateTask");
        static readonly ProfilerMarker _profileGetRawData = new ProfilerMarker("FrameInfo.GetRawData");
        /// <summary>
        /// At zero or below the frame is marked disposed so the worker skips it, and any texture
        /// still held is destroyed at once.
        /// </summary>
        public void DisposeIfLastReference() {
            lock (_lock) {
                _referenceCount--;
                if(_referenceCount <= 0) {
                    _disposed = true;
                    if (_texture)
                        GameObjectFactory.Destroy(_texture, 0);
                }
            }
        }

        public void Save(string filename) {

            var bytes = GetEncodedBytes();
            File.WriteAllBytes(filename + ImageSuffixe, bytes);

        }

        /// <summary>
        /// A stored encoding error is logged, but a texture is still built; LoadImage resizes it to
        /// the decoded image.
        /// </summary>
        public Texture2D GetOrGenerateTexture() {

            if (_encodeToPngException != null) {
                Debug.LogError($"Error on encoding");
                Debug.LogException(_encodeToPngException);
            }

            var texture = new Texture2D(_width, _height);
            var bytes = GetEncodedBytes();
            texture.LoadImage(bytes);
            return texture;
        }
        public float GetBirthTime() {
            return _birthTime;
        }

        public void AddReference() {
            _referenceCount++;
        }
    }
}
