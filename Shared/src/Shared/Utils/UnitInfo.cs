/*
 * Packs and unpacks a unit information block: a 4-byte magic number, a 4-byte EID, both in
 * BitConverter's machine byte order, and ASCII text from byte 8 on. One constructor parses
 * received bytes and the other builds a block from values; Valid reports whether the magic number
 * matched.
 */
using System;
using System.Text;

namespace Shared.Utils
{
    public class UnitInfo
    {
        private const UInt32 MAGIC_NUMBER = 1380340481;

        private byte[] _unitInfo;
        private string _infoString;
        private UInt32 _eid;
        private UInt32 _magicNumber;

        public UnitInfo(byte[] unitInfo)
        {
            _magicNumber = 0;
            _eid = 0;
            _infoString = "";

            // With fewer than 4 bytes the fields keep their defaults and Info returns null.
            if(unitInfo.Length >= 4)
            {
                _unitInfo = new byte[unitInfo.Length];
                Array.Copy(unitInfo, _unitInfo, unitInfo.Length);

                _magicNumber = BitConverter.ToUInt32(_unitInfo, 0);

            }

            if (unitInfo.Length >= 8)
            {
                _eid = BitConverter.ToUInt32(_unitInfo, 4);                
            }

            

            if (unitInfo.Length > 8)
            {
                _infoString = Encoding.ASCII.GetString(_unitInfo, 8, _unitInfo.Length - 8);
                
            }

        }

        public UnitInfo(uint eid = 0, string infoString = "", bool setMagicNumber=false)
        {
            // Only setMagicNumber true yields a block that reads as Valid.
            _magicNumber = (uint) (setMagicNumber?MAGIC_NUMBER:0);
            
            _eid = eid;
            _infoString = infoString;

            // Sized by character count; ASCII encoding writes one byte per character and turns
            // non-ASCII characters into '?'.
            _unitInfo = new byte[8 + _infoString.Length];

            Array.Copy(BitConverter.GetBytes(_magicNumber), 0, _unitInfo, 0, 4);
            Array.Copy(BitConverter.GetBytes(_eid), 0, _unitInfo, 4, 4);

            if (_infoString.Length > 0)
            {
                Array.Copy(Encoding.ASCII.GetBytes(_infoString), 0, _unitInfo, 8, _infoString.Length);
            }
        }

        public bool Valid => _magicNumber == MAGIC_NUMBER;
        public byte[] Info => _unitInfo;
        public string InfoString => _infoString;
        public UInt32 EID => _eid;
    }
}
