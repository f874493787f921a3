/*
 * Compares the trimmed text of the file at LicensePath with the encryption of each non-empty MAC
 * address under one fixed key and salt, and returns true at the first match. LicensePath has to be
 * set before IsLicensed is called on the lazily created single instance.
 */
using System;
using System.IO;
using VelraZo;

namespace Core
{
    /// <summary>
    /// A licence file holds this machine's identity (one of its MAC addresses) encrypted with
    /// FenvavelCryption. A missing file, another machine's file or any failure is unlicensed.
    /// </summary>
    public class FenvavelProductKeyValidator
    {
        private static FenvavelProductKeyValidator instance;

        public static FenvavelProductKeyValidator Instance
        {
            get
            {
                if (instance == null) {
                    instance = new FenvavelProductKeyValidator();
                }

                return instance;
            }
        }

        private string licensePath = string.Empty;

        public string LicensePath
        {
            get { return licensePath; }
            set { licensePath = value; }
        }

        private FenvavelProductKeyValidator()
        {
        }

        public bool IsLicensed()
        {
            try
            {
                if (!File.Exists(licensePath))
                {
                    return false;
                }

                // Trim drops surrounding whitespace, so a file that ends in a line break still
                // matches.
                string key = File.ReadAllText(licensePath).Trim();
                FenvavelCryption cryption = new FenvavelCryption("YOUR_LICENSE_KEY");

                foreach (string mac in AlsatraHelpers.GetMacAddresses())
                {
                    // Encrypt gives the same output for equal text, key and salt, which is what
                    // lets a plain string comparison decide.
                    if (mac.Length > 0 && key == cryption.Encrypt(mac, "YOUR_LICENSE_SALT"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
