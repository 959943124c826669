/*
 * Holds how to restart the parent: its kind, its exe or service name, and the arguments to hand
 * back. CreateFromArgs starts from the defaults (a desktop program, the client exe name, no return
 * arguments) and overrides them from args, which it reads as name-value pairs. Unknown names and
 * bad type values are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garrino.DALVOBEX.Aggregator.Updater
{
    public class UpdaterParameters
    {
        private const string APP_TYPE_PARAM = "-appType";
        private const string APP_EXE_NAME_PARAM = "-appExeName";
        private const string RETURN_PARAMS_PARAM = "-returnParams";

        public UpdaterParameters()
        {
            ParentApplicationType = ApplicationType.DesktopApplication;
            ParentProcessName = Constants.AGGREGATOR_CLIENT_EXE_NAME;
        }

        public ApplicationType ParentApplicationType { get; set; }

        public string ParentProcessName { get; set; }

        public string ReturnParameters { get; set; }

        public override string ToString()
        {
            return string.Format("{0}, {1}, {2}", ParentApplicationType, ParentProcessName, ReturnParameters);
        }

        public static UpdaterParameters CreateFromArgs(string[] args)
        {
            var parameters = new UpdaterParameters();

            if (args != null)
            {
                // The step of 2 assumes strict pairs. For ["x", "-appType", "WindowsService"],
                // pair 0 has the name "x" and is ignored, and pair 2 has no value, so the type
                // stays DesktopApplication.
                for (int i = 0; i < args.Length; i += 2)
                {
                    string paramValue = GetParamValue(args, i);

                    // A final name with no value after it is skipped.
                    if (paramValue == null)
                    {
                        continue;
                    }

                    switch (args[i])
                    {
                        case APP_TYPE_PARAM:
                            var appTypes = new List<string>(Enum.GetNames(typeof(ApplicationType)));
                            // The check is exact and case-sensitive, so "windowsservice", or a
                            // number such as "1", leaves the default in place.
                            if (!appTypes.Contains(paramValue))
                            {
                                // This continue moves the for loop on to the next pair.
                                continue;
                            }
                            parameters.ParentApplicationType = (ApplicationType)Enum.Parse(
                                typeof(ApplicationType),
                                paramValue
                            );
                            break;
                        case APP_EXE_NAME_PARAM:
                            parameters.ParentProcessName = paramValue;
                            break;
                        case RETURN_PARAMS_PARAM:
                            parameters.ReturnParameters = paramValue;
                            break;
                    }
                }
            }

            return parameters;
        }

        private static string GetParamValue(string[] args, int paramNameIndex)
        {
            // Returns null when the name is the last argument.
            var paramValueIndex = paramNameIndex + 1;
            if (args.Length > paramValueIndex)
            {
                return args[paramValueIndex];
            }

            return null;
        }
    }
}
