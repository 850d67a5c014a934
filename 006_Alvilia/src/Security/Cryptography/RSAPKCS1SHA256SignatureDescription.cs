/*
 * Describes RSA signatures with PKCS#1 v1.5 padding over SHA-256 by naming the key, digest,
 * formatter and deformatter types and building formatters already set to SHA-256.
 */
using System;
using System.Security.Cryptography;

namespace Security.Cryptography
{

    public sealed class RSAPKCS1SHA256SignatureDescription : SignatureDescription
    {
        public RSAPKCS1SHA256SignatureDescription()
        {
            // RS256
            KeyAlgorithm = typeof(RSACryptoServiceProvider).FullName;

            DigestAlgorithm = typeof(SHA256).FullName;

            FormatterAlgorithm = typeof(RSAPKCS1SignatureFormatter).FullName;

            DeformatterAlgorithm = typeof(RSAPKCS1SignatureDeformatter).FullName;
        }

        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            RSAPKCS1SignatureDeformatter def = new RSAPKCS1SignatureDeformatter(key);

            // The hash name must agree with DigestAlgorithm, since the PKCS#1 signature encodes
            // the digest's algorithm identifier.
            def.SetHashAlgorithm("SHA256");

            return def;
        }

        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            RSAPKCS1SignatureFormatter def = new RSAPKCS1SignatureFormatter(key);

            // Same SHA256 setting as the deformatter, so signatures produced here verify with it.
            def.SetHashAlgorithm("SHA256");

            return def;
        }
    }
}
