/*
 * The name dialog for a new profile of a profile type: Popup_New_Hotkey_Profile in its new-profile
 * mode, checking the name against that type's profile folders (pLighting, the only type, keeps them
 * under lighting_profile_path). The caller reads the name through GetNewPorfileName.
 */
namespace PredatorSense
{
    public class PopupNewProfile : Popup_New_Hotkey_Profile
    {
        public PopupNewProfile(CommonFunction.Profile_Type profile_type, string current_name)
            : base(CommonFunction.lighting_profile_path, 0, current_name)
        {
        }
    }
}
