// Stand-in for UnityEngine.Rendering.Volume (Unity SRP core): a post-process volume with its shared profile and, on `profile`, its own copy.
namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        private VolumeProfile m_Profile;

        public VolumeProfile sharedProfile;

        // The volume's own copy of the shared profile, made on first access, as Unity does.
        public VolumeProfile profile
        {
            get
            {
                if (m_Profile == null)
                {
                    m_Profile = sharedProfile != null ? sharedProfile.CopyProfile() : ScriptableObject.CreateInstance<VolumeProfile>();
                }
                return m_Profile;
            }
            set => m_Profile = value;
        }
    }
}
