/*
 * The languages SettingService lists as supported; a new Configuration starts on English.
 */
namespace TelbeRia.Models;

public enum Languages
{
    English,
    Thai
}
