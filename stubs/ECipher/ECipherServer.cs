// Plain stand-in for the ECipher two-factor server that issues a client's numeric grid (the real one can't be had).
// It makes a new random grid for the client and answers "0|grid", or "1|reason" when the client or group is empty.
using System;
using System.Security.Cryptography;
using System.Text;

namespace ECipher
{
    public static class ECipherServer
    {
        public static string ReGenerateGrid(string clientId, string groupId, string type)
        {
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(groupId))
            {
                return "1|Client or group not found";
            }
            byte[] cells = new byte[64];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(cells);
            }
            StringBuilder grid = new StringBuilder();
            foreach (byte cell in cells)
            {
                grid.Append(cell % 10);
            }
            return "0|" + grid;
        }
    }
}
