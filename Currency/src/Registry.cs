/*
 * Keeps the program's licence and settings state as values under one registry subkey of the local
 * machine root: language, install date, last run date, version and the key string. RegProgram is
 * the entry point. On first run it creates the subkey with trial values; otherwise it stores a new
 * key and runs CheckPeriod. It leaves the outcome in the static REGISTERED flag, and CheckPeriod
 * may also set HARMFULL. Install and last run dates are each stored as three separate integers
 * (year, month, day) and rebuilt into a DateTime on read, and most methods reopen the subkey on
 * every access and expect it to exist.
 */
using System;
using OpenNETCF;
using OpenNETCF.Win32;
using System.Windows.Forms;
using CalneTo;

namespace Currency
{
    public class Registry
    {
        #region variables

        public const string progName = "CalneTo";
        private const string progCode = "SNNCRY";

        /// <summary>
        /// Root handle through which every read and write in this class passes; each call reopens
        /// the subkey path from it rather than caching an opened subkey.
        /// </summary>
        private RegistryKey myReg = OpenNETCF.Win32.Registry.LocalMachine;

        /// <summary>
        /// Флаг указывает, что программа зарегистрирована
        /// </summary>
        public static bool REGISTERED = false;

        /// <summary>
        /// Флаг указывает, что программа помечена как наносящая вред системе
        /// </summary>
        public static bool HARMFULL = false;
        #endregion

        #region methods

        /// <summary>
        /// Возвращает установленный язык
        /// </summary>
        /// <returns>Язык</returns>
        public string GetLanguage()
        {
            string res = "";
            // If the subkey is missing, OpenSubKey gives null and the chained GetValue throws, so
            // the catch supplies English as the default; any other failure falls back the same
            // way.
            try
            {
                res=(string)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Language");
            }
            catch
            {
                res = "English";
            }
            return res;
        }

        /// <summary>
        /// Устанавливает язык
        /// </summary>
        /// <param name="language">Язык, который необходимо установить</param>
        public void SetLanguage(string language)
        {
            // Updates the in-memory language before writing, so Config.language changes even if
            // the registry write then throws because the subkey is absent.
            Config.language = language;
            myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Language", language);
        }

        /// <summary>
        /// Проверяет хронологию
        /// Если текущая дата больше даты, записанной в реестре - разрешить
        /// Если нет - запрещает работу программы
        /// </summary>
        /// <param name="today">Текущая дата</param>
        /// <returns>Если раньше данной даты запуска не было - true, в противном случае - false</returns>
        public bool CheckStartDate(DateTime today)
        {
            // No stored Start Year means first run: today's date is recorded as the last run date
            // and the check passes.
            if (myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Start Year") == null)
            {
                myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Start Year", today.Year);
                myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Start Month", today.Month);
                myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Start Day", today.Day);
                return true;
            }
            int liveYear = (int)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Start Year");
            int liveMonth = (int)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Start Month");
            int liveDay = (int)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Start Day");
            // Rebuilds the last recorded run date at midnight, while today keeps its time of day,
            // so a second run on the same day gives a small positive difference.
            DateTime oldDate = new DateTime(liveYear, liveMonth, liveDay);
            double tsdays = (today - oldDate).TotalDays;
            // Only a clock set back before the last run fails. For example, stored day 10 and
            // today day 9 at 08:00 gives about -0.67 days, so the method returns false and leaves
            // the stored date unchanged.
            if (tsdays < 0)
            {
                return false;
            }
            else
            {
                // Otherwise the stored date moves forward to today, so the next call compares
                // against this run.
                myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Start Year", today.Year);
                myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Start Month", today.Month);
                myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Start Day", today.Day);
                return true;
            }
        }

        /// <summary>
        /// Writes the initial value set for a key: version, install date split into three integers,
        /// and the key string itself. Both calls in RegProgram pass TRIAL, which takes the else
        /// branch.
        /// </summary>
        private void AddNewValues(RegistryKey regKey, string key)
        {
            if (key != "TRIAL")
            {
                Crypter.Key k = new Crypter.Key();
                // For a real key the install date is derived from the key itself by Crypter.Key,
                // not from the clock.
                DateTime instalDate = k.GetInstallDate(key);
                TimeSpan ts = DateTime.Now - instalDate;
                // TimeSpan.Days truncates toward zero, so a date less than a full day ahead still
                // gives 0 and passes; a date at least one whole day in the future shows message 67
                // and writes nothing.
                if (ts.Days < 0)
                {
                    MessageBox.Show(ResourseReader.GetExternalValue("67", "System", Config.language));
                    return;
                }
                // CreateSubKey makes the subkey if needed; the following open is not kept, and
                // each SetValue reopens it writable.
                regKey.CreateSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo");
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Version", "1.0");
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Install Year", instalDate.Year);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Install Month", instalDate.Month);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Install Day", instalDate.Day);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("KEY", key);
            }
            else
            {
                // A trial install starts its period at the current date.
                DateTime today = DateTime.Now;
                regKey.CreateSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo");
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Version", "1.0");
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Install Year", today.Year);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Install Month", today.Month);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("Install Day", today.Day);
                regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("KEY", key);
            }
        }

        /// <summary>
        /// Возвращает дату установки
        /// </summary>
        /// <returns>Дата установки</returns>
        public DateTime GetInstallDate()
        {
            // Throws if any of the three values is missing, since unboxing null to int fails, so
            // this relies on AddNewValues having run.
            int liveYear = (int)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Install Year");
            int liveMonth = (int)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Install Month");
            int liveDay = (int)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Install Day");
            DateTime instDate = new DateTime(liveYear, liveMonth, liveDay);
            return instDate;
        }

        /// <summary>
        /// Возвращает текущий ключ
        /// </summary>
        /// <returns>Рег. ключ</returns>
        public string GetKey()
        {
            // Returns null when no KEY value is stored.
            string key = (string)myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("KEY");
            return key;
        }

        /// <summary>
        /// Decides whether the stored key still allows use, showing messages and possibly the
        /// registration form along the way; RegProgram copies its result into REGISTERED.
        /// </summary>
        private bool CheckPeriod(RegistryKey regKey)
        {
            string key = (string)regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("KEY");
            if (key != null)
            {
                // A trial is measured in whole days since the stored install date.
                if (key == "TRIAL")
                {
                    int liveYear = (int)regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Install Year");
                    int liveMonth = (int)regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Install Month");
                    int liveDay = (int)regKey.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo").GetValue("Install Day");
                    DateTime today = DateTime.Now;
                    DateTime dtRer = new DateTime(liveYear, liveMonth, liveDay);
                    TimeSpan ts = today - dtRer;
                    // A clock set before the install date marks the program as harmful through the
                    // static flag and refuses to run.
                    if (ts.TotalDays < 0)
                    {
                        MessageBox.Show(ResourseReader.GetExternalValue("70", "System", Config.language));
                        HARMFULL = true;
                        return false;
                    }
                    else
                    {
                        // Days 13 to 15 pass with a warning. For example, installed on day 1 and
                        // checked on day 16 at 10:00 gives 15 days, while day 17 gives 16 and
                        // reaches the next check.
                        if (ts.Days >12 && ts.Days < 16)
                        {
                            MessageBox.Show(ResourseReader.GetExternalValue("68", "System", Config.language));
                            return true;
                        }
                        // After 15 days the user is asked to register. Answering yes opens
                        // RegisterForm and then falls through to the final return false, so the
                        // current check still fails whatever the form did.
                        if (ts.Days > 15)
                        {
                            string question = ResourseReader.GetExternalValue("1", "System", Config.language);
                            DialogResult res = MessageBox.Show(question, "Register", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            if (res == DialogResult.Yes)
                            {
                                RegisterForm f = new RegisterForm();
                                f.ShowDialog();
                                
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Non-trial keys are validated, and their remaining days are read, through
                    // Crypter.Key.
                    Crypter.Key k = new Crypter.Key();
                    if (k.CheckKey(key))
                    {
                        
                        int days = k.GetDaysToExpiration(key);
                        // One to three days left passes with warning 69 and more passes silently.
                        // Zero or fewer prompts for registration and returns false even after the
                        // form is shown.
                        if (days > 0 && days < 4)
                        {
                            MessageBox.Show(ResourseReader.GetExternalValue("69", "System", Config.language));
                            return true;
                        }
                        else if (days > 0)
                        {
                            return true;
                        }
                        else if (days < 1)
                        {
                            string question = ResourseReader.GetExternalValue("1", "System", Config.language);
                            DialogResult res = MessageBox.Show(question, "Register", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            if (res == DialogResult.Yes)
                            {
                                RegisterForm f = new RegisterForm();
                                f.ShowDialog();
                                
                            }
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Invalid key!");
                        return false;
                    }
                }
            }
            else
            {
                // A missing KEY value under an existing subkey is treated as a broken install.
                MessageBox.Show("Reinstall product!", "Fatal error");
                return false;
            }
            // Reached only by the trial path when the user agreed to register.
            return false;
        }
        /// <summary>
        /// Регит программу после устаноки
        /// </summary>
        /// <param name="key">Регистрационный ключ</param>
        public void RegProgram(string key)
        {
            //Получаем ключик
            if (myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR") != null)
            {
                // The parent exists but the program subkey does not, which means first run: trial
                // values and the current language are written and the program counts as
                // registered.
                if (myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo") == null)
                {
                    AddNewValues(myReg, "TRIAL");
                    SetLanguage(Config.language);
                    REGISTERED = true;
                }
                else
                {
                    // Any key other than TRIAL replaces the stored one before checking, so
                    // CheckPeriod judges the new key; passing TRIAL re-checks whatever is already
                    // stored.
                    if (key != "TRIAL")
                    {
                        myReg.OpenSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo", true).SetValue("KEY", key);
                    }
                    // REGISTERED mirrors the result, and HARMFULL may also have been set inside
                    // CheckPeriod.
                    if (CheckPeriod(myReg))
                    {
                        REGISTERED = true;
                    }
                    else
                    {
                        REGISTERED = false;
                    }
                }
            }
            else
            {
                // Without the parent key, both levels are created and the same first-run trial
                // setup follows.
                myReg.CreateSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR");
                myReg.CreateSubKey(@"HKEY_LOCAL_MACHINE\SOFTWARE\ZENNODOR\CalneTo");
                AddNewValues(myReg, "TRIAL");
                SetLanguage(Config.language);
                REGISTERED = true;
            }
            
            
        }

        #endregion
    }
}
