/*
 * Binds a console command name to a method through reflection, with an optional target, help text,
 * increment step, update flag and init method. Execution splits the argument text on a delimiter
 * and requires exactly one token per parameter. Each token is converted to int, bool, float,
 * string, enum or string enum. The method is invoked only if every conversion succeeded: a count
 * mismatch throws, while a bad int, bool or float value is logged and gives null.
 */
using System;
using System.Linq;
using System.Reflection;

namespace QConsole
{
    [Serializable]
    public class Command

    {
        /// <summary>
        /// Only this constructor sets IncrementStep, CallOnUpdate and Init; the others leave them
        /// at 0, false and null. A null methodInfo is only logged, and the command is still built.
        /// </summary>
        public Command(string commandName, MethodInfo methodInfo, int incrementStep = 1, bool callOnUpdate = false, MethodInfo init = null)
        {
            this.CommandName = commandName;
            this.MethodInfo = methodInfo;
            this.IncrementStep = incrementStep;
            this.CallOnUpdate = callOnUpdate;
            this.Init = init;
            if (methodInfo == null)
            {
                UnityEngine.Debug.LogError("command " + commandName +" has no method");
            }
        }


        public Command(string commandName, MethodInfo methodInfo, string helpText)
        {
            this.CommandName = commandName;
            this.MethodInfo = methodInfo;
            this.HelpText = helpText;
            if (methodInfo == null)
            {
                UnityEngine.Debug.LogError("command " + commandName + " has no method");
            }
        }


        /// <summary>
        /// Target is the instance the method is invoked on; constructors without it leave it null,
        /// as a static method needs.
        /// </summary>
        public Command(object target, string commandName, MethodInfo methodInfo)
        {
            this.CommandName = commandName;
            this.MethodInfo = methodInfo;
            this.Target = target;
            if (methodInfo == null)
            {
                UnityEngine.Debug.LogError("command " + commandName + " has no method");
            }
        }

        public Command(object target, string commandName, MethodInfo methodInfo, string helpText)
        {
            this.CommandName = commandName;
            this.MethodInfo = methodInfo;
            this.Target = target;
            this.HelpText = helpText;

            if (methodInfo == null)
            {
                UnityEngine.Debug.LogError("command " + commandName + " has no method");
            }
        }

        public string CommandName { get; set; }
        public string HelpText { get; set; }
        public object Target { get; set; }
        public MethodInfo MethodInfo { get; set; }
        public int IncrementStep { get; set; }
        public bool CallOnUpdate { get; set; }
        public MethodInfo Init { get; set; }

        public string Categories;
        /// <summary>
        /// executes the command and returns the result
        /// </summary>
        internal object Execute(string arg)
        {
            // Instance execution always splits arguments on a single space.
            return Execute(Target, MethodInfo, arg, ' ');
        }


        public static object Execute(object target, MethodInfo MethodInfo, string arg, char delimiter)
        {
            // Trimming and dropping empty entries keep repeated spaces from adding tokens, so "  3
            // true " gives ["3","true"]. An empty arg gives zero tokens, which matches only a
            // parameterless method, and a string argument can never contain the delimiter.
            arg = arg.Trim();
            string[] args = arg.Split(new char[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);
            ParameterInfo[] parameterInfos = MethodInfo.GetParameters();
            object[] param = new object[parameterInfos.Length];
            bool failure = false;

            //did we get the expected number of parameters?
            var passedcorrectNumber = parameterInfos.Length == args.Length;
            // A count mismatch throws an ArgumentException that shows the expected signature and
            // the raw input, instead of logging it.
            if (!passedcorrectNumber)
            {
                var err = string.Format("expected {0} parameters, got:{1}\n", parameterInfos.Length, args.Length);
                err += " expected: (" + string.Join(",", parameterInfos.Select(pi => pi.ToString()).ToArray()) + ")\n";
                err += " got: (" + arg + ")\n";
                throw new System.ArgumentException(err);
            }


            // Conversion goes on after a failure, so every bad token is logged before the invoke
            // is skipped.
            for (int i = 0; i < parameterInfos.Length; i++)
            {
                Type paramType = parameterInfos[i].ParameterType;
                if (paramType == typeof(int))
                {
                    int num;
                    if (int.TryParse(args[i], out num))
                    {
                        param[i] = num;
                    }
                    else
                    {
                        failure = true;
                        Console.LogError("The entered value is not a valid int value");
                    }

                }
                else if (paramType == typeof(bool))
                {
                    bool b;
                    if (Console.StringToBool(args[i], out b))
                    {
                        param[i] = b;
                    }
                    else
                    {
                        failure = true;
                        Console.LogError("The entered value is not a valid bool value");
                    }
                }
                else if (paramType == typeof(float))
                {
                    float num1;
                    // float.TryParse uses the current culture, so whether "1.5" or "1,5" parses
                    // depends on that setting.
                    if (float.TryParse(args[i], out num1))
                    {
                        param[i] = num1;
                    }
                    else
                    {
                        failure = true;
                        Console.LogError("The entered value is not a valid float value");
                    }
                }
                else if (paramType == typeof(string))
                {
                    param[i] = args[i];
                }
                else if (paramType.IsEnum)
                {
                    // Enum names match case-insensitively; a bad name throws from Enum.Parse
                    // rather than being logged.
                    param[i] = Enum.Parse(paramType, args[i], true);
                }
                else if (StringEnum.IsStringEnum(paramType))
                {
                    param[i] = StringEnum.FromString(paramType, args[i]);
                }
                else
                {
                    failure = true;
                    UnityEngine.Debug.LogError("unknown parameterType:" + paramType + " (" + MethodInfo + ":" + arg + ")");
                }

            }
            //do the stuff!
            if (!failure)
            {
                // Invoke returns the method's result, or null for a void method.
                var ret = MethodInfo.Invoke(target, param);
                return ret;
            }
            // A null result can mean a failed conversion or a void or null-returning method.
            return null;
        }
        /// <summary>
        /// prints the help text of this command to the console
        /// </summary>
        internal void ShowHelp()
        {
            // Falls back to a fixed message when no help text was given, as happens with the
            // constructors that take none.
            Console.LogInfo("Command Info: " + (HelpText != null ? HelpText : "There's no help for this command"));
        }
    }
}
