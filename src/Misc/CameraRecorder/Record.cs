using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace CameraRecorders {

    /// <summary>
    /// Frames recorded by a camera, in the order they were taken, each with its birth time.
    /// </summary>
    public class Record : IDisposable {

        readonly List<FrameInfo> _frames;

        public Record() {
            _frames = new List<FrameInfo>();
        }

        /// <summary>
        /// Copy: the frames are shared with the other record (one more reference on each)
        /// </summary>
        public Record(Record other) {
            _frames = new List<FrameInfo>(other._frames);
            foreach (var frame in _frames) {
                frame.AddReference();
            }
        }

        public void AddFrame(FrameInfo frameInfo) {
            _frames.Add(frameInfo);
        }

        public int GetFrameCount() {
            return _frames.Count;
        }

        /// <summary>
        /// Drop the frames born before time - seconds
        /// </summary>
        public void OnlyKeepLastSecondsSince(float time, float seconds) {
            float limitTime = time - seconds;
            var oldFrames = _frames.Where(f => f.GetBirthTime() < limitTime).ToList();
            foreach (var frame in oldFrames) {
                _frames.Remove(frame);
                frame.DisposeIfLastReference();
            }
        }

        /// <summary>
        /// Each frame is saved as an image in the folder: {filePrefix}_{index}
        /// </summary>
        public void SaveToFile(string folder, string filePrefix) {
            Directory.CreateDirectory(folder);
            for (int i = 0; i < _frames.Count; i++) {
                _frames[i].Save(Path.Combine(folder, $"{filePrefix}_{i:D4}"));
            }
        }

        /// <summary>
        /// All the frames are saved as images in one zip: {folder}/{fileNameWithoutExtension}.zip
        /// </summary>
        public void SaveToZip(string folder, string fileNameWithoutExtension) {
            Directory.CreateDirectory(folder);
            string zipPath = Path.Combine(folder, fileNameWithoutExtension + ".zip");
            using var fileStream = new FileStream(zipPath, FileMode.Create);
            using var zip = new ZipArchive(fileStream, ZipArchiveMode.Create);
            for (int i = 0; i < _frames.Count; i++) {
                var entry = zip.CreateEntry($"{i:D4}{FrameInfo.ImageSuffixe}");
                var bytes = _frames[i].GetEncodedBytes();
                using var entryStream = entry.Open();
                entryStream.Write(bytes, 0, bytes.Length);
            }
        }

        public void Dispose() {
            foreach (var frame in _frames) {
                frame.DisposeIfLastReference();
            }
            _frames.Clear();
        }
    }
}
