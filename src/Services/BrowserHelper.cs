/*
 * Finds an installed browser executable on Windows by checking a fixed, ordered list of candidate
 * install paths for each browser and returning the first one that exists. DetectBrowser builds the
 * candidates from the Program Files, Program Files (x86) and local application data folders, and
 * passes them to CheckPath. The result is null when no candidate exists or when the enum value has
 * no case.
 */
using TelbeRia.Models;
using System;
using System.IO;
using System.Linq;

namespace TelbeRia.Services
{
    public static class BrowserHelper
    {
        /// <summary>
        /// Returns the first path, in array order, for which File.Exists is true, or null if none
        /// match, so array order sets priority; for example, a stable install is returned over a
        /// Beta install when both exist.
        /// </summary>
        private static string CheckPath(string[] paths)
        {
            return paths.FirstOrDefault(File.Exists);
        }
        public static string DetectBrowser(Browsers browser)
        {
            // All three folders are resolved up front, though each case uses only some of them.
            var programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            var programFilesX86Path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            switch(browser)
            {
                case Browsers.Edge:
                    string msedge = "msedge.exe";

                    // Stable, Beta, Dev and Canary are checked under Program Files first, then the
                    // same four channels under Program Files (x86).
                    return CheckPath(new[] { Path.Join(programFilesPath, @"Microsoft\Edge\Application", msedge),
                                        Path.Join(programFilesPath, @"Microsoft\Edge Beta\Application", msedge),
                                        Path.Join(programFilesPath, @"Microsoft\Edge Dev\Application", msedge),
                                        Path.Join(programFilesPath, @"Microsoft\Edge Canary\Application", msedge),
                                        Path.Join(programFilesX86Path, @"Microsoft\Edge\Application", msedge),
                                        Path.Join(programFilesX86Path, @"Microsoft\Edge Beta\Application", msedge),
                                        Path.Join(programFilesX86Path, @"Microsoft\Edge Dev\Application", msedge),
                                        Path.Join(programFilesX86Path, @"Microsoft\Edge Canary\Application", msedge),
        });

                case Browsers.Chrome:

                    string chrome = "chrome.exe";

                    // Per-user installs under local application data are checked before
                    // machine-wide installs under Program Files; Program Files (x86) is not
                    // checked for Chrome.
                    return CheckPath(new[] { Path.Join(appDataPath, @"Google\Chrome\Application", chrome),
                                        Path.Join(appDataPath, @"Google\Chrome Beta\Application", chrome),
                                        Path.Join(appDataPath, @"Google\Chrome Dev\Application", chrome),
                                        Path.Join(appDataPath, @"Google\Chrome SxS\Application", chrome),
                                        Path.Join(programFilesPath, @"Google\Chrome\Application", chrome),
                                        Path.Join(programFilesPath, @"Google\Chrome Beta\Application", chrome),
                                        Path.Join(programFilesPath, @"Google\Chrome Dev\Application", chrome),
                                        Path.Join(programFilesPath, @"Google\Chrome SxS\Application", chrome),
        });

                case Browsers.Firefox:
                    string firefox = "firefox.exe";

                    // Only Program Files is searched, in the order release, Developer Edition,
                    // Nightly.
                    return CheckPath(new[] { Path.Join(programFilesPath, @"Mozilla Firefox", firefox),
                                        Path.Join(programFilesPath, @"Firefox Developer Edition", firefox),
                                        Path.Join(programFilesPath, @"Firefox Nightly", firefox),
        });

            }

            // Reached for any enum value without a case above; callers must treat null as nothing
            // found.
            return null;
        }

    }
}
