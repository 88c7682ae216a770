using UnityEngine;

namespace CameraRecorders {

    /// <summary>
    /// Reads a render texture into a texture 2D by parts (rows from the bottom), so the read can be spread over several frames.
    /// </summary>
    public class RenterTextureToTexture2DPartReader {

        readonly RenderTexture _renderTexture;
        readonly Texture2D _texture2D;

        int _readRowCount;

        public Texture2D Texture2D { get => _texture2D; }

        /// <summary>
        /// Part of the texture already read, from 0 to 1
        /// </summary>
        public float Progression { get => _texture2D.height <= 0 ? 1f : _readRowCount / (float)_texture2D.height; }

        public bool IsFinish { get => _readRowCount >= _texture2D.height; }

        public RenterTextureToTexture2DPartReader(RenderTexture renderTexture, Texture2D texture2D) {
            _renderTexture = renderTexture;
            _texture2D = texture2D;
            _readRowCount = 0;
        }

        /// <summary>
        /// Read the texture until the given progression (from 0 to 1) is reached
        /// </summary>
        public void RenderPart(float percent) {
            int height = _texture2D.height;
            int targetRowCount = Mathf.Clamp(Mathf.CeilToInt(percent * height), 0, height);
            if (targetRowCount <= _readRowCount)
                return;

            var previousActive = RenderTexture.active;
            RenderTexture.active = _renderTexture;
            _texture2D.ReadPixels(new Rect(0, _readRowCount, _texture2D.width, targetRowCount - _readRowCount), 0, _readRowCount, false);
            RenderTexture.active = previousActive;

            _readRowCount = targetRowCount;
        }

        /// <summary>
        /// Read the given part (from 0 to 1) more of the texture
        /// </summary>
        public void RenderAdditionalPart(float percent) {
            RenderPart(Progression + percent);
        }

        public void FinishRender() {
            RenderPart(1f);
        }
    }
}
