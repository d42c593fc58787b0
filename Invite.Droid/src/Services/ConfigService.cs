/*
 * Supplies the database folder path through the dependency service: the app's personal folder,
 * looked up on first read and then cached.
 */
using Invite.BD.Model.Base;
using System;

[assembly: Xamarin.Forms.Dependency(typeof(Invite.Droid.Services.ConfigService))]
namespace Invite.Droid.Services
{
    public class ConfigService:IConfig
    {
        private String directorioDB;
        public string DirectorioDB
        {
            get
            {

                // An empty result is not cached, so the lookup repeats on the next read.
                if (String.IsNullOrEmpty(directorioDB))
                {
                    directorioDB = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                return directorioDB; 
            }
        }

    }
}
