/*
 * User settings stored as indented JSON in settings.cfg, a path relative to the working directory.
 * Save ignores any serialization or write failure, and Load returns a fresh default Settings if
 * reading or parsing throws.
 */
using Newtonsoft.Json;

namespace SpaceStationTycoon;

internal class Settings
{
    internal const string FILE_NAME = "settings.cfg";

    public float MasterVolume { get; set; }
    public float EffectsVolume { get; set; }
    public float MusicVolume { get; set; }
    public bool ScreenEdgeMove { get; set; }
    public float CameraMoveSpeed { get; set; }
    public bool Fullscreen { get; set; }

    /// <summary>
    /// Defaults used by Load's fallback; Json.NET also calls this constructor before applying
    /// values, so keys absent from the file keep these values.
    /// </summary>
    public Settings()
    {
        MasterVolume = 1f;
        EffectsVolume = 1f;
        MusicVolume = 1f;
        ScreenEdgeMove = true;
        CameraMoveSpeed = 600f;
        Fullscreen = false;
    }

    private static readonly JsonSerializerSettings serializerSettings = new JsonSerializerSettings
                                                                        {
                                                                            Formatting = Formatting.Indented
                                                                        };

    public static void Save(Settings settings)
    {
        try
        {
            string serializedSettings = JsonConvert.SerializeObject(settings, serializerSettings);
            // WriteAllText replaces any existing file.
            System.IO.File.WriteAllText(FILE_NAME, serializedSettings);
        }
        catch
        {
            /* ignored */
        }
    }

    public static Settings Load()
    {
        try
        {
            return JsonConvert.DeserializeObject<Settings>(System.IO.File.ReadAllText(FILE_NAME),
                                                           serializerSettings);
        }
        catch
        {
            return new Settings();
        }
    }
}
