using System;
using JallaNor.Modules;
using TalveDex.Utils;

namespace TalveDex.Modules
{
    /// <summary>
    /// Keeps the signed-in token in Config, where the menu reads it, and the licence date only when
    /// "remember me" is set, so that only then they serve the automatic and the offline login; the
    /// sync date is set when asked for.
    /// </summary>
    public class LoginModule : LoginModuleBase<LoginModule>
    {
        protected LoginModule()
        {
        }

        public override void Login(string token, DateTime licenceDate, bool rememberMe, bool setDateSynchro = false)
        {
            base.Login(token, licenceDate, rememberMe, setDateSynchro);

            Config.LoginToken = token;
            Config.LoginLicenceDate = rememberMe ? licenceDate : DateTime.MinValue;
            if (setDateSynchro)
            {
                Config.LoginSynchroDate = DateTime.Now;
            }
        }

        public override void Logout()
        {
            base.Logout();

            Config.LoginToken = "";
            Config.LoginLicenceDate = DateTime.MinValue;
            Config.LoginSynchroDate = DateTime.MinValue;
        }
    }
}
