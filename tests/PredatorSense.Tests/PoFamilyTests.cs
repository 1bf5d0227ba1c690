/*
 * Each test gets its own PROGRAMDATA folder holding OEM\PredatorSense and deletes it afterwards,
 * so the ini and lighting profiles that one test writes do not reach another. The conversion test
 * touches no files. The ini tests either write PredatorSense.ini or leave it out. The profile
 * tests read and write through LightingProfileXML at names built from
 * CommonFunction.lighting_profile_path.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Xunit;

namespace PredatorSense.Tests
{
    /// <summary>
    /// The logic of the PO windows' family that runs without WPF: the °C/°F conversions, the ini
    /// section reader and the lighting profile's XML. Files go to a temporary PROGRAMDATA.
    /// </summary>
    public class PoFamilyTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps concurrent runs and leftover folders from colliding.
        /// </summary>
        private readonly string program_data = Path.Combine(Path.GetTempPath(), "ps-po-" + Guid.NewGuid().ToString("N"));

        public PoFamilyTests()
        {
            Directory.CreateDirectory(Path.Combine(program_data, "OEM", "PredatorSense"));
            // The variable is set for the whole process, and it is set before the test body runs
            // so that paths under PROGRAMDATA resolve into the temporary folder.
            Environment.SetEnvironmentVariable("PROGRAMDATA", program_data);
        }

        public void Dispose()
        {
            // The recursive delete also removes every ini and profile file the test created.
            Directory.Delete(program_data, true);
        }

        [Fact]
        public void TemperatureConversionsRoundAndSurviveARoundTrip()
        {
            Assert.Equal(32, CommonFunction.transfer_celsius_to_fahrenheit_name(0));
            Assert.Equal(212, CommonFunction.transfer_celsius_to_fahrenheit_name(100));
            // 37 °C is 98.6 °F, so an expected 99 means the result is rounded rather than
            // truncated; in the other direction, 99 °F is 37.2 °C and comes back as 37.
            Assert.Equal(99, CommonFunction.transfer_celsius_to_fahrenheit_name(37));
            Assert.Equal(-40, CommonFunction.transfer_fahrenheit_to_celsius_name(-40));
            Assert.Equal(37, CommonFunction.transfer_fahrenheit_to_celsius_name(99));
            // The windows convert the shown text back and forth on every °C/°F switch.
            for (int celsius = -40; celsius <= 125; celsius++)
            {
                // Every whole degree from -40 to 125 must come back unchanged, so a rounding
                // change in either direction that loses a degree fails here.
                Assert.Equal(celsius, CommonFunction.transfer_fahrenheit_to_celsius_name(CommonFunction.transfer_celsius_to_fahrenheit_name(celsius)));
            }
        }

        [Fact]
        public void ReadSectionValuesReadsOnlyThatSectionInFileOrder()
        {
            // The file mixes in other sections, a comment line, a key padded with spaces and a
            // blank line, so that the reader has to skip or trim each of them.
            File.WriteAllLines(Path.Combine(program_data, "OEM", "PredatorSense", "PredatorSense.ini"), new[]
            {
                "[MainFunction]",
                "Lighting=0",
                "[lightingsupport]",
                "; the zones",
                " FrontFace = 1 ",
                "LeftSideFace=0",
                "",
                "[Other]",
                "Motherboard=1",
            });

            NameValueCollection values = new NameValueCollection();
            // The section is asked for as LightingSupport while the header is [lightingsupport],
            // so the test expects the name to match without regard to case.
            ParseiniClass.ReadSectionValues("LightingSupport", values);

            // Lighting and Motherboard belong to other sections and must be absent; FrontFace must
            // come back trimmed.
            Assert.Equal(new[] { "FrontFace", "LeftSideFace" }, values.AllKeys);
            Assert.Equal("1", values[0]);
            Assert.Equal("0", values[1]);
        }

        [Fact]
        public void ReadSectionValuesThrowsWithoutTheIniFile()
        {
            // The windows catch this and log that the ini could not be loaded.
            Assert.ThrowsAny<IOException>(() => ParseiniClass.ReadSectionValues("MainFunction", new NameValueCollection()));
        }

        [Fact]
        public void AProfileWithoutItsFileReadsAsTheDefault()
        {
            // A profile name with no file behind it.
            LightingProfileXML profile = new LightingProfileXML(CommonFunction.lighting_profile_path + "Missing");

            // The defaults expected here are the same values that ResetDefaultLightProfile puts
            // back, which the end of the next test checks.
            Assert.Equal(3, profile.lightingeffects_group_content.lightingeffects_content.Count);
            foreach (LightingProfileXML.LightingEffects zone in profile.lightingeffects_group_content.lightingeffects_content)
            {
                Assert.Equal(1, zone.status);
                Assert.Equal("#00FFF0", zone.color);
                Assert.Equal(0, zone.effects);
                Assert.Equal(5, zone.speed);
                Assert.Equal(0, zone.type);
            }
        }

        [Fact]
        public void TheSettersWriteOneZoneThatTheProfileReadsBack()
        {
            // Resetting first makes the test start from the default profile whatever an earlier
            // run left.
            LightingProfileXML.ResetDefaultLightProfile("Game");
            // Zone 1 (left) is switched off with effect 4, as the asserts on left check.
            LightingProfileXML.SetLightingProfile_Lighting_status("Game", 1, false, 4);
            LightingProfileXML.SetLightingProfile_Lighting_effects("Game", 0, 6);
            LightingProfileXML.SetLightingProfile_Lighting_speed("Game", 0, 6, 3);
            // A second speed for effect 6 replaces the first, so effect 6 ends with 8 and not 3.
            LightingProfileXML.SetLightingProfile_Lighting_speed("Game", 0, 6, 8);
            // A speed for effect 4 adds a second remembered entry and sets the current speed to 2,
            // while the test expects effects to stay at 6.
            LightingProfileXML.SetLightingProfile_Lighting_speed("Game", 0, 4, 2);
            // Only the type of zone 2 changes; its colour and status keep their defaults.
            LightingProfileXML.SetLightingProfile_Lighting_Rainbow("Game", 2, 1);

            LightingProfileXML profile = new LightingProfileXML(CommonFunction.lighting_profile_path + "Game");
            LightingProfileXML.LightingEffects front = profile.lightingeffects_group_content.lightingeffects_content[0];
            LightingProfileXML.LightingEffects left = profile.lightingeffects_group_content.lightingeffects_content[1];
            LightingProfileXML.LightingEffects board = profile.lightingeffects_group_content.lightingeffects_content[2];

            Assert.Equal(6, front.effects);
            Assert.Equal(2, front.speed);
            // One remembered speed per effect, the last one set.
            Assert.Equal(2, front.lightingeffects_content_detail.Count);
            Assert.Equal(8, front.lightingeffects_content_detail.Find(d => d.effects == 6).speed);
            Assert.Equal(2, front.lightingeffects_content_detail.Find(d => d.effects == 4).speed);
            Assert.Equal(0, left.status);
            Assert.Equal(4, left.effects);
            Assert.Equal(1, board.type);
            Assert.Equal("#00FFF0", board.color);
            Assert.Equal(1, board.status);

            // Resetting puts the default content back.
            LightingProfileXML.ResetDefaultLightProfile("Game");
            profile = new LightingProfileXML(CommonFunction.lighting_profile_path + "Game");
            Assert.Equal(1, profile.lightingeffects_group_content.lightingeffects_content[1].status);
            // The reset also clears the remembered speeds of each effect.
            Assert.Empty(profile.lightingeffects_group_content.lightingeffects_content[0].lightingeffects_content_detail);
        }
    }
}
