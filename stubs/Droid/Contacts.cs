// Stand-in for Xamarin.Mobile's Xamarin.Contacts (not served here): the phone's address book.
// Its entries come from contacts.json in the activity's files folder; the contacts permission is the
// permission stand-in's.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Xamarin.Contacts
{
    public enum PhoneType { Home, HomeFax, Work, WorkFax, Pager, Mobile, Other }

    public class Email
    {
        public string Address { get; set; }
    }

    public class Phone
    {
        public PhoneType Type { get; set; }
        public string Number { get; set; }
    }

    public class Contact
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public List<Email> Emails { get; set; } = new List<Email>();
        public List<Phone> Phones { get; set; } = new List<Phone>();
    }

    public class AddressBook : IEnumerable<Contact>
    {
        public const string FileName = "contacts.json";
        private readonly string path;

        public AddressBook(Android.Content.Context context)
        {
            path = Path.Combine(context.FilesDir, FileName);
        }

        public Task<bool> RequestPermission() =>
            Task.FromResult(!CrossPermissions.Current.Refused.Contains(Permission.Contacts));

        /// <summary>
        /// This stub rereads the file on every enumeration. Xamarin.Mobile's AddressBook queries
        /// the phone's contacts provider instead.
        /// </summary>
        public IEnumerator<Contact> GetEnumerator()
        {
            List<Contact> contacts = File.Exists(path)
                ? JsonConvert.DeserializeObject<List<Contact>>(File.ReadAllText(path))
                : new List<Contact>();
            return contacts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
