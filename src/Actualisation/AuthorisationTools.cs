/*
 * Holds the wire-protocol constants and byte helpers shared by the update exchanges. A header word
 * packs several things together: a command in its top byte, read after masking with RES_CMD_MASK;
 * flag bits such as RES_FLAG_ZIP in its third byte; and an error or payload code in its low two
 * bytes. intBinaryToByteArray writes such words little-endian and ByteArrayToIntBinary reads them
 * back. Text fields in a packet are separated by byte 2, and GetField walks them one at a time
 * with a shared cursor. GetErrorForCode turns a low-word error code into the Polish message shown
 * to the user.
 */
using System;

namespace torteNia.Actualisation
{
    public static class AuthorisationTools
    {
        /// <summary>
        /// Same value as charFieldSep. The byte form is written between packet fields and is what
        /// both GetField overloads match against.
        /// </summary>
        public const byte fieldSep = 2;
        public const char charFieldSep = '\u0002';

        /* normal OK answer */
        public const int RES_CMD_CONTINUE = 0x1000000;

        /* end of update OK answer */
        public const int RES_CMD_EOUPDATE = 0x2000000;
        /// <summary>
        /// Top-byte value that marks a failed request. Callers compare (command &amp; RES_CMD_MASK)
        /// against it and then read the error code from the low 16 bits.
        /// </summary>
        public const int RES_CMD_ERROR = 0x3000000;

        /* request for register new user */
        public const int RES_CMD_REGISTERREQ = 0x8000000;

        /* init update request */
        public const int RES_CMD_INITREQ = 0x9000000;

        /* next update request */
        public const int RES_CMD_UPDATEREQ = 0xa000000;

        /* next update next */
        public const int RES_CMD_UPDATENEXT = 0xb000000;

        /* update report */
        public const int RES_CMD_UPDATEREP = 0xc000000;

        /* result of register user request  */
        public const int RES_CMD_REGISTERUPD = 0xd000000;

        /* request for short message */
        public const int RES_CMD_CHECKSMS = 0xe000000;

        /*
        * request to get pharma data (like request but sponsor is
       * fixed by installation ID)
               */
        public const int RES_CMD_GETPHARMA = 0x32000000;
        public const int RES_CMD_GETPHARMARETR = 0x33000000;

        /* request data encoded in xml */
        public const int RES_CMD_XML = 0x34000000;
        public const int RES_CMD_GETGABINET = 0x35000000;
        public const int RES_CMD_GETGABINETRETR = 0x36000000;

        /* request for messages */
        public const int RES_CMD_SHORTMSGS = 0x37000000;
        public const int RES_CMD_AUTHPHONE2 = 0x39000000;

        /* stats */
        public const int RES_CMD_STATS2 = 0x3A000000;
        public const int RES_CMD_GAMBITVERPHONE = 0x3F000000;
        public const int RES_CMD_AUTHPHONE2WITHSPECS = 0x40000000;

        /* answer command mask */
        public const int RES_CMD_MASK = unchecked((int)0xff000000);

        /** no error in licence server operation */
        public const int ERR_NOERROR = 0;

        /** invalid authorisation code */
        public const int ERR_NOVAIDCDKEY = 1;

        /** to many activation code */
        public const int ERR_TOMANYCDKEYS = 2;

        /** create keys before harder validation - returned when kod_id is diffrent than
            phone number */
        public const int ERR_PHONENO_DIFF = 3;

        /** not valid user */
        public const int ERR_INVALIDUSER = 4;

        /** unkown serwer/database error */
        public const int ERR_UNKNOWN = 5;

        /** non valid telephone number, for example for SMS request */
        public const int ERR_INVALIDPHONENO = 6;

        /** licence expired */
        public const int ERR_LICENCEEXPIRED = 7;

        public const int ERR_INVALIDLOCALTIME = 8;
        public const int ERR_INVALIDREGISTRATIONFORM = 9;
        public const int ERR_INVALIDLASTUPDATEDATE = 10;
        public const int ERR_NONCONTINOUSUPDATE = 11;
        public const int ERR_SYNCHRONIZATION = 12;
        public const int ERR_FIXFORVISTA = 14;
        public const int ERR_TOMANYREGPERDAY = 15;
        public const int ERR_UNKNOWINVALID_LIC = 16;
        public const int ERR_WRONG_ITEMREQ_CD = 17;
        public const int ERR_NOHWFOUND = 18;
        public const int ERR_NOTOKEN = 19;
        public const int ERR_LOGIN = 20;
        public const int ERR_PRGTOOOLD = 21;

        /// <summary>
        /// Flag bits sit in bits 16 to 23, between the command byte and the 16-bit code, so they
        /// can be ORed into a command, as in RES_CMD_GETPHARMA | RES_FLAG_ZIP = 0x32400000.
        /// </summary>
        public const int RES_FLAG_NOBZIP = 0;
        public const int RES_FLAG_BZIP = 0x10000;
        public const int RES_FLAG_VALIDMD5 = 0x20000;
        public const int RES_FLAG_VALIDTIME = 0x40000;
        public const int RES_FLAG_SUMMARY = 0x80000;
        public const int RES_FLAG_FILECONTINUE = 0x100000;
        public const int RES_FLAG_FILEEND = 0x200000;
        public const int RES_FLAG_ZIP = 0x400000;
        public const int RES_FLAG_DES = 0x800000;

        /// <summary>
        /// These two are ready message texts rather than numeric codes. ERR_CONNECTION is assigned
        /// straight to the error-text field when a connection attempt fails.
        /// </summary>
        public const string ERR_CONNECTION = "Nie udało się nawiązać połączenia, spróbuj ponownie później.";
        public const string ERR_FILETOBIG = "Za dużo danych";

        /// <summary>
        /// Maps a low-word error code to a message. Codes with no case fall through to the generic
        /// internal-error text, so the result is never null; this includes ERR_NOERROR,
        /// ERR_FIXFORVISTA and anything out of range.
        /// </summary>
        public static string GetErrorForCode(int error)
        {
            switch (error)
            {
                case ERR_NOVAIDCDKEY: return "Niepoprawny kod aktywacji";
                case ERR_TOMANYCDKEYS: return "Przy użyciu podanego konta aplikacja była już aktywowana na wykupionej w licencji liczbie urządzeń. Limit aktywacji dla tej licencji został wyczerpany.";
                case ERR_PHONENO_DIFF: return "Podany numer telefonu jest inny niż podany podczas poprzedniej aktywacji";
                case ERR_INVALIDUSER: return "Niepoprawny kod aktywujący";
                case ERR_UNKNOWN: return "Błąd - nieznany";
                case ERR_INVALIDPHONENO: return "Niepoprawny numer telefonu";
                case ERR_LICENCEEXPIRED: return "Licencja przeterminowana";
                case ERR_INVALIDLOCALTIME: return "Niepoprawny czas systemowy - upewnij się czy data/godzina w Twoim komputerze są prawidłowe";
                case ERR_INVALIDREGISTRATIONFORM: return
                        "Niepoprawny formularz rejestracyjny. Upewnij się czy podany login jest prawidłowej postaci np. email@vendor.example";
                case ERR_INVALIDLASTUPDATEDATE: return "Data ostatniej aktualizacji jest nieprawidłowa";
                case ERR_NONCONTINOUSUPDATE: return "Brak ciągłości aktualizacji";
                case ERR_SYNCHRONIZATION: return "Rozsynchronizowane pakiety";
                case ERR_TOMANYREGPERDAY: return "Świadczenie usług dla tego urządzenia zostało wstrzymane przez serwer.";
                case ERR_UNKNOWINVALID_LIC: return "Nie powiodło się uzyskanie licencji koniecznej do aktywacji aplikacji.";
                case ERR_WRONG_ITEMREQ_CD: return "Niepoprawny numer podany z licencją";
                case ERR_NOHWFOUND: return
                        "Wykryto niezgodność obecnego identyfikatora instalacji z  identyfikatorem użytym podczas aktywacji.";
                case ERR_NOTOKEN: return "Nie podano tokenu w pakiecie autoryzującym";
                case ERR_LOGIN: return "Błędny login lub hasło";
                case ERR_PRGTOOOLD: return
                        "Nieaktualna wersja aplikacji. Prosimy dokonać aktualizacji. Najnowsza wersja aplikacji dostępna jest na stronie www.vendor.example";
                default: return "Błąd wewnętrzny";
            }
        }

        /// <summary>
        /// Reads four bytes from offset as a little-endian int, lowest byte first: bytes 01 02 03
        /// 04 give 0x04030201. A top byte of 0x80 or more yields a negative int. Fewer than four
        /// bytes past offset throws IndexOutOfRangeException.
        /// </summary>
        public static int ByteArrayToIntBinary(byte[] b, int offset)
        {
            return ((((0 | ((b[3 + offset] & 0xff)) << 8) | ((b[2 + offset] & 0xff))) << 8 | (b[1 + offset] & 0xff)) << 8 |
                    (b[offset] & 0xff));
        }
        
        /// <summary>
        /// Same little-endian assembly as ByteArrayToIntBinary, but each char is first cast to
        /// byte, which in the default unchecked context keeps only its low 8 bits.
        /// </summary>
        public static int CharArrayToIntBinary(char[] b, int offset)
        {
            return ((((0 | (((byte) b[3 + offset]) & 0xff)) << 8) | (((byte) b[2 + offset]) & 0xff)) << 8 | (((byte) b[1 + offset]) & 0xff)) << 8 | (((byte) b[offset]) & 0xff);
        }

        /// <summary>
        /// Eight-byte counterpart of ByteArrayToIntBinary: b[offset] becomes the lowest byte and
        /// b[offset + 7] the highest.
        /// </summary>
        public static long ByteArrayToLongBinary(byte[] b, int offset)
        {
            return (((((((0L | (b[7 + offset] & 0xff)) << 8 | (b[6 + offset] & 0xff)) << 8 | (b[5 + offset] & 0xff)) << 8 | (b[4 + offset] & 0xff)) << 8 |
                    (b[3 + offset] & 0xff)) << 8 | (b[2 + offset] & 0xff)) << 8 | (b[1 + offset] & 0xff)) << 8 | (b[offset] & 0xff);
        }

        /// <summary>
        /// Inverse of ByteArrayToIntBinary, lowest byte first: 0x3F000000 becomes 00 00 00 3F.
        /// Masking each shifted value with 0xff keeps negative inputs correct, so -1 gives FF FF FF
        /// FF.
        /// </summary>
        public static byte[] intBinaryToByteArray(int i)
        {
            return new[]
                       {
                           (byte) (i & 0xff),
                           (byte) ((i >> 8) & 0xff),
                           (byte) ((i >> 16) & 0xff),
                           (byte) ((i >> 24) & 0xff)
                       };
        }
        
        /// <summary>
        /// Returns a copy of everything from the cursor to the end without moving the cursor. A
        /// cursor equal to the length gives an empty array, and one beyond it throws.
        /// </summary>
        public static byte[] GetLastField(byte[] dt, int[] offset)
        {
            var ret = new byte[dt.Length - offset[0]];
            Array.Copy(dt, offset[0], ret, 0, (dt.Length - offset[0]));
            return ret;


        }

        /// <summary>
        /// offset is a one-element array used as a by-reference cursor, so successive calls read
        /// successive fields. The scan stops at the next separator or at the last byte. For
        /// "ab",2,"cd" the first call returns "ab" and sets the cursor to 3. The second returns
        /// "cd" and sets it to 6. A third returns an empty array and leaves the cursor unchanged.
        /// Two adjacent separators produce an empty field.
        /// </summary>
        public static byte[] GetField(byte[] dt, int[] offset)
        {
            for (int i = offset[0]; i < dt.Length; i++)
            {
                if (dt[i] == fieldSep || i == (dt.Length - 1))
                {
                    // Only at a final byte that is not a separator does i step past it, so the
                    // field keeps that byte. A final separator is dropped like any other.
                    if ((i == (dt.Length - 1)) && (dt[i] != fieldSep))
                    {
                        i++;
                    }
                    var ret = new byte[i - offset[0]];
                    Array.Copy(dt, offset[0], ret, 0, (i - offset[0]));
                    offset[0] = i + 1;
                    return ret;
                }
            }
            return new byte[0];
        }

        /// <summary>
        /// String twin of the byte GetField with the same cursor rules. A char counts as a
        /// separator when its low 8 bits equal fieldSep, and an exhausted cursor yields an empty
        /// string.
        /// </summary>
        public static string GetField(string dt, int[] offset)
        {
            for (int i = offset[0]; i < dt.Length; i++)
            {
                if ((byte) dt[i] == fieldSep || i == (dt.Length - 1))
                {
                    if ((i == (dt.Length - 1)) && ((byte) dt[i] != fieldSep))
                    {
                        i++;
                    }
                    var ret = dt.Substring(offset[0], (i - offset[0]));
                    offset[0] = i + 1;
                    return ret;
                }
            }
            return "";
        }
    }
}
