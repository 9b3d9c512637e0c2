// Stand-in for EasyProUpdate, which no registry here serves: only EPUpdate.Start, which Equiper's Form1 calls.
// In the background it reads <equiper><version>…</version><url>…</url></equiper> at the address, as Form1.CheckUpdate reads it,
// and offers the url when that version is newer than the running program's. An address that can't be read is passed over quietly.
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace EasyProUpdate
{
    public static class EPUpdate
    {
        public static void Start(string xmlUrl)
        {
            Task.Run(() =>
            {
                try
                {
                    var doc = new XmlDocument();
                    doc.Load(xmlUrl);
                    var version = new Version(doc.SelectSingleNode("/equiper/version").InnerText.Trim());
                    string url = doc.SelectSingleNode("/equiper/url").InnerText.Trim();

                    if (Assembly.GetEntryAssembly().GetName().Version.CompareTo(version) < 0
                        && MessageBox.Show("Доступна новая версия: " + version + "\nСкачать новую версию сейчас?", "Обновление", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        Process.Start(url);
                    }
                }
                catch (Exception)
                {
                    // нет связи или файл не читается: программа работает дальше
                }
            });
        }
    }
}
