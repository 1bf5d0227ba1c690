/*
 * A lighting profile: for each zone of LightingPage (0 FrontFace, 1 LeftSideFace, 2 Motherboard) its
 * on/off status, colour ("#RRGGBB"), effect, speed and type (1 = rainbow), and the speed last used
 * with each effect. It is kept as LightingProfile.xml in the profile's folder under
 * CommonFunction.lighting_profile_path; a profile without that file reads as the default profile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Xml.Serialization;

namespace PredatorSense
{
    public class LightingProfileXML
    {
        private const string FILE_NAME = "LightingProfile.xml";
        /// <summary>
        /// One serializer, built once for the group type, is shared by every read in the
        /// constructor and every write in Save.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(LightingEffectsGroup));

        [XmlRoot("lightingeffects_group")]
        public class LightingEffectsGroup
        {
            /// <summary>
            /// Each zone entry is written as a repeated lightingeffects_content element directly
            /// under the root, with no wrapping list element; the list's order is the zone index.
            /// </summary>
            [XmlElement("lightingeffects_content")]
            public List<LightingEffects> lightingeffects_content = new List<LightingEffects>();
        }

        public class LightingEffects
        {
            public int status;
            public string color;
            public int effects;
            public int speed;
            public int type;
            [XmlElement("lightingeffects_content_detail")]
            public List<LightingEffectsDetail> lightingeffects_content_detail = new List<LightingEffectsDetail>();
        }

        public class LightingEffectsDetail
        {
            public int effects;
            public int speed;
        }

        public LightingEffectsGroup lightingeffects_group_content;

        /// <summary>
        /// If LightingProfile.xml exists, the content comes only from that file and is not merged
        /// with the defaults. A malformed file makes Deserialize throw, and the exception reaches
        /// the caller.
        /// </summary>
        public LightingProfileXML(string profile_dir)
        {
            string file = Path.Combine(profile_dir, FILE_NAME);
            if (File.Exists(file))
            {
                using (FileStream stream = File.OpenRead(file))
                {
                    lightingeffects_group_content = (LightingEffectsGroup)serializer.Deserialize(stream);
                }
            }
            else
            {
                lightingeffects_group_content = DefaultContent();
            }
        }

        /// <summary>Every zone on, static, colour #00FFF0, speed 5.</summary>
        private static LightingEffectsGroup DefaultContent()
        {
            LightingEffectsGroup group = new LightingEffectsGroup();
            // The three entries are zones 0, 1 and 2. The default has no per-effect speed details.
            for (int i = 0; i < 3; i++)
            {
                group.lightingeffects_content.Add(new LightingEffects { status = 1, color = "#00FFF0", effects = 0, speed = 5, type = 0 });
            }
            return group;
        }

        private static void Save(string profile_dir, LightingEffectsGroup content)
        {
            // CreateDirectory does nothing if the folder already exists. It lets a reset write a
            // profile whose folder is new.
            Directory.CreateDirectory(profile_dir);
            // File.Create truncates any existing file, so each save rewrites the whole profile.
            using (FileStream stream = File.Create(Path.Combine(profile_dir, FILE_NAME)))
            {
                serializer.Serialize(stream, content);
            }
        }

        /// <summary>Reads the named profile, changes one zone and writes the profile back.</summary>
        private static void SetLightingProfile(string profile_name, int index, Action<LightingEffects> change)
        {
            // The folder path is joined by plain concatenation, with no separator added as
            // Path.Combine would, so any separator must already be in lighting_profile_path or
            // profile_name.
            string profile_dir = CommonFunction.lighting_profile_path + profile_name;
            LightingProfileXML profile = new LightingProfileXML(profile_dir);
            // The index is not checked. Outside 0 to Count-1 the list indexer throws
            // ArgumentOutOfRangeException before Save runs, so the file is left as it was.
            change(profile.lightingeffects_group_content.lightingeffects_content[index]);
            Save(profile_dir, profile.lightingeffects_group_content);
        }

        public static void SetLightingProfile_Lighting_Rainbow(string profile_name, int index, int type)
        {
            SetLightingProfile(profile_name, index, content => content.type = type);
        }

        public static void SetLightingProfile_Lighting_color(string profile_name, int index, Color color, int type)
        {
            // Only red, green and blue are kept, as two uppercase hex digits each, and alpha is
            // dropped. For example, R=0, G=255, B=240 gives "#00FFF0".
            string color_hex = string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
            SetLightingProfile(profile_name, index, content =>
            {
                content.color = color_hex;
                content.type = type;
            });
        }

        public static void SetLightingProfile_Lighting_status(string profile_name, int index, bool status, int effects)
        {
            SetLightingProfile(profile_name, index, content =>
            {
                // The bool is stored as 1 or 0, and the zone's effect is set in the same write.
                content.status = status ? 1 : 0;
                content.effects = effects;
            });
        }

        public static void SetLightingProfile_Lighting_effects(string profile_name, int index, int effects)
        {
            SetLightingProfile(profile_name, index, content => content.effects = effects);
        }

        /// <summary>Sets the zone's speed and remembers it as the speed of that effect.</summary>
        public static void SetLightingProfile_Lighting_speed(string profile_name, int index, int effects, int speed)
        {
            SetLightingProfile(profile_name, index, content =>
            {
                content.speed = speed;
                // Find returns the first detail with this effect, or null if there is none. For
                // example, speed 3 for effect 2 with details [(1,5)] adds (2,3) and sets the zone
                // speed to 3, leaving (1,5) unchanged.
                LightingEffectsDetail detail = content.lightingeffects_content_detail.Find(d => d.effects == effects);
                if (detail == null)
                {
                    detail = new LightingEffectsDetail { effects = effects };
                    content.lightingeffects_content_detail.Add(detail);
                }
                detail.speed = speed;
            });
        }

        /// <summary>Writes the default content as the named profile, creating its folder.</summary>
        public static void ResetDefaultLightProfile(string profile_name)
        {
            // The default content is written without reading the existing file, so any earlier
            // settings for this profile are replaced.
            Save(CommonFunction.lighting_profile_path + profile_name, DefaultContent());
        }
    }
}
