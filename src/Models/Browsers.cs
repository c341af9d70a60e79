/*
 * The browser choices the settings keep as LastUsedBrowser, starting at Default.
 */
namespace TelbeRia.Models;

public enum Browsers
{
    Default,
    Edge,
    Chrome,
    Firefox,
    Custom
}
