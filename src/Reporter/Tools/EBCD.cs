/*
 * Holds a signed fixed-point decimal as 20 packed BCD digits in a 10-byte array, most significant
 * byte first, where a 0xF high nibble in byte 0 marks a negative value and DotPoint says how many
 * of the lowest digits are fraction. Digit positions are numbered from 1 at the low nibble of the
 * last byte. GetDigitData and SetDigitData map positions to bytes; the constructors, SetInt,
 * SetLong and fromFormatedString fill the array, and the string formatters and GetInt/GetLong read
 * it back. Add, Sub, Mul and Div copy their operand and pass both arrays to sign-magnitude
 * routines, which strip the sign nibble, work on the digits in place and then set the sign again.
 * Digits are combined by position, so Add, Sub and Div expect both operands at the same DotPoint.
 * Several formatters, GetInt, GetLong and GetAbsLong change DotPoint or the stored sign as a side
 * effect.
 */
using System;
using System.Text;

namespace CloudReporter.Reporter.Tools
{
    public class EBCD
    {
        /// <summary>
        /// MINUS is both the mask for a byte's high nibble and the value that nibble holds in byte
        /// 0 when the number is negative; PLUS masks the low nibble. A negative number therefore
        /// gives up digit position 20 to the sign.
        /// </summary>
        const int MINUS = 0xf0;
        const int PLUS = 0x0f;

        /// <summary>
        /// Rounding modes read by Div: only ROUNDUP changes the result, while NOROUND and ROUNDCUT
        /// both just drop the guard digit.
        /// </summary>
        public const int NOROUND = 0;
        public const int ROUNDUP = 1;
        public const int ROUNDCUT = 2;

        /// <summary>
        /// Bit masks within one digit nibble, passed as the Bit argument of GetBitData, SetBitData
        /// and ResetBitData, which turn them into a shift of 0 to 3.
        /// </summary>
        public const int BIT0 = 1;
        public const int BIT1 = 2;
        public const int BIT2 = 4;
        public const int BIT3 = 8;

        /// <summary>
        /// Digit20 sizes the array at two digits per byte, and Digit12 is one of the comma
        /// positions in toFormatedAmountString.
        /// </summary>
        public const int Digit1 = 1;
        public const int Digit2 = 2;
        public const int Digit3 = 3;
        public const int Digit4 = 4;
        public const int Digit5 = 5;
        public const int Digit6 = 6;
        public const int Digit7 = 7;
        public const int Digit8 = 8;
        public const int Digit9 = 9;
        public const int Digit10 = 10;
        public const int Digit11 = 11;
        public const int Digit12 = 12;
        public const int Digit13 = 13;
        public const int Digit14 = 14;
        public const int Digit15 = 15;
        public const int Digit16 = 16;
        public const int Digit17 = 17;
        public const int Digit18 = 18;
        public const int Digit19 = 19;
        public const int Digit20 = 20;

        /// <summary>
        /// Decimal place counts for kinds of value; AmtDpCt and QtyDpCt are forced into DotPoint by
        /// the amount and quantity formatters.
        /// </summary>
        public const int NoneDpCt = 0;
        public const int AmtDpCt = 2;
        public const int RateDpCt = 2;
        public const int WeigthDpCt = 3;
        public const int QtyDpCt = 4;
        public const int CurDpCt = 5;

        public const int ON = 1;
        public const int OFF = 0;
        public const int XOR = 2;

        /// <summary>
        /// AreaBytes counts digit nibbles, not bytes; every routine passes AreaBytes / 2 as the
        /// byte length of EBCDArea.
        /// </summary>
        int AreaBytes = 20;
        byte[] EBCDArea = new byte[Digit20 / 2];
        /// <summary>
        /// DotPoint only affects output, SetInt's shift and the scaling in Mul and Div; changing it
        /// never moves a digit.
        /// </summary>
        int DotPoint;

        /// <summary>
        /// RoundMode starts at NOROUND and is not copied by the copy constructor or SetEBCD.
        /// </summary>
        int RoundMode;

        public EBCD()
        {
            b_clear_exe(EBCDArea, AreaBytes / 2);
            DotPoint = NoneDpCt;
        }

        /// <summary>
        /// SetInt runs while DotPoint still holds its default 0, so the value is stored unshifted.
        /// </summary>
        public EBCD(int Value)
        {
            b_clear_exe(EBCDArea, AreaBytes / 2);
            SetInt(Value);
            DotPoint = NoneDpCt;
        }

        public EBCD(long Value)
        {
            b_clear_exe(EBCDArea, AreaBytes / 2);
            SetLong(Value);
            DotPoint = NoneDpCt;
        }

        /// <summary>
        /// Only digits, '-' and '.' matter to the parse: "-1,234.50" yields 123450 at DotPoint 2,
        /// negative.
        /// </summary>
        public EBCD(string Value)
        {
            b_clear_exe(EBCDArea, AreaBytes / 2);
            fromFormatedString(Encoding.ASCII.GetBytes(Value));
        }

        /// <summary>
        /// Copies digits, sign and DotPoint but not RoundMode, which falls back to NOROUND in the
        /// copy.
        /// </summary>
        public EBCD(EBCD CpyEBCD)
        {
            b_memcpy(EBCDArea, 0, CpyEBCD.EBCDArea, 0, AreaBytes / 2);
            DotPoint = CpyEBCD.GetDpCt();
        }
        /// <summary>
        /// Reinterprets the stored digits without shifting them: 1234 at DotPoint 0 reads as 12.34
        /// after SetDpCt(2).
        /// </summary>
        public void SetDpCt(int DpCt)
        {
            DotPoint = DpCt;
        }
        public int GetDpCt()
        {
            return DotPoint;
        }
        /// <summary>
        /// Returns this so calls can be chained.
        /// </summary>
        public EBCD Clear()
        {
            b_clear_exe(EBCDArea, AreaBytes / 2);
            DotPoint = 0;
            return this;
        }
        /// <summary>
        /// A null argument leaves this value unchanged; RoundMode is kept either way.
        /// </summary>
        public EBCD SetEBCD(EBCD Val)
        {
            if (Val != null)
            {
                b_memcpy(EBCDArea, 0, Val.EBCDArea, 0, AreaBytes / 2);
                DotPoint = (Val.GetDpCt());
            }
            return this;
        }
        /// <summary>
        /// Takes NOROUND, ROUNDUP or ROUNDCUT; only Div reads it.
        /// </summary>
        public void SetRounding(int Rounding)
        {
            RoundMode = Rounding;
        }
        public static int GetAmtDpCt()
        {
            return AmtDpCt;
        }
        /// <summary>
        /// Prints integer digits from the highest non-zero one and decimals only up to the last
        /// non-zero one. 1250 at DotPoint 2 gives GetIntDigit 2 and GetDecimalDigit 1, so digits 4
        /// and 3 print "12", then digit 2 prints ".5".
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            int GetCnt = GetDecimalDigit();
            int i = GetIntDigit();
            // GetIntDigit counts the minus sign as a digit, so it is taken off again here.
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                i--;
            }
            // A zero or all-fraction value still prints one integer digit, the 0 in front of the
            // point, so 0.5 stays "0.5".
            if (i == 0)
                i++;
            i = i + DotPoint;
            for (; i > DotPoint; i--)
                s.Append(GetDigitData(i, 1));
            if ((GetCnt = GetDecimalDigit()) > 0)
            {
                s.Append('.');
                for (i = DotPoint; i > DotPoint - GetCnt; i--)
                    s.Append(GetDigitData(i, 1));
            }
            return s.ToString();
        }

        /// <summary>
        /// val is the number of integer positions scanned, less one when there are decimals;
        /// integer digits above that are not printed. Leading zeros are skipped and decimals are
        /// trimmed as in ToString: 1234.50 at DotPoint 2 with val 8 scans digits 9 down to 3 and
        /// gives "1234.5".
        /// </summary>
        public string ToString(int val)
        {
            StringBuilder s = new StringBuilder();
            int i = DotPoint;
            int j = val;
            if (DotPoint > 0) j--;

            if ((EBCDArea[0] & MINUS) == MINUS) s.Append('-');

            if (j == 0) j++;

            j += i;

            bool flg = false;
            for (; j > i; j--)
            {
                int a = GetDigitData(j, 1);
                // The unit digit (position DotPoint + 1) is always printed, and once any digit has
                // printed every lower one follows, zeros included.
                if ((a != 0) || (j <= (i + 1)) || flg)
                {
                    s.Append(a);
                    flg = true;
                }
            }
            if ((i = GetDecimalDigit()) > 0)
            {
                s.Append('.');
                for (j = DotPoint; j > DotPoint - i; j--)
                    s.Append(GetDigitData(j, 1));
            }
            return s.ToString();
        }

        /// <summary>
        /// Produces a zero-padded string of exactly val characters when val leaves room: the point
        /// and a minus sign each take one of the val positions, and all DotPoint decimals are
        /// printed. 12.34 at DotPoint 2 with val 8 prints digits 7 to 3 as "00012", then ".34".
        /// </summary>
        public string toString(int val)
        {
            StringBuilder s = new StringBuilder();
            int i = DotPoint;
            int j = val;

            if (DotPoint > 0) j--;

            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                j--;
            }
            while (j > i)
            {
                int a = GetDigitData(j, 1);
                s.Append(a);
                j--;
            }
            if (i > 0)
            {
                s.Append('.');
                for (; i > 0; i--)
                    s.Append(GetDigitData(i, 1));
            }
            return s.ToString();
        }
        /// <summary>
        /// NewDp is used only when DotPoint is 0, and it reinterprets the lowest digits as decimals
        /// without shifting: 1234 at DotPoint 0 with NewDp 2 gives "12.34". DoExtend puts two
        /// spaces in front; leading zeros are suppressed and all decimals are printed.
        /// </summary>
        public string toFormatedDpString(int NewDp, bool DoExtend)
        {
            StringBuilder s = new StringBuilder();
            int DP, i;
            int DigitCnt;
            int j = NewDp;
            int Value;
            bool flg = false;

            if (DotPoint > 0) j = DotPoint;
            // The scan starts at position 20 minus the decimal count, one lower again for a
            // negative value, and runs down to the unit digit.
            DigitCnt = AreaBytes - j;
            if (DoExtend)
            {
                s.Append(' ');
                s.Append(' ');
            }
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                DigitCnt--;
            }
            while (DigitCnt > j)
            {
                Value = GetDigitData(DigitCnt, 1);
                if (Value != 0 || DigitCnt <= (j + 1) || flg)
                {
                    s.Append(Value);
                    flg = true;
                }
                DigitCnt--;
            }
            if (j > 0)
            {
                // The '0' is only reached when the scan loop printed nothing, which happens when
                // its start position is already at or below the decimals.
                if (!flg)
                    s.Append('0');
                s.Append('.');
                for (; j > 0; j--)
                    s.Append(GetDigitData(j, 1));
            }
            return s.ToString();
        }
        /// <summary>
        /// val is the highest position scanned, counting the sign slot for a negative value; a val
        /// above 21 returns "0". Decimals are printed in full, unlike ToString: 123450 at DotPoint
        /// 2 with val 10 gives "1234.50".
        /// </summary>
        public string toFormatedString(int val)
        {
            StringBuilder s = new StringBuilder();
            int DP = DotPoint;
            int i;
            int DigitCnt = val;
            int Value;
            bool flg = false;
            if (DigitCnt > AreaBytes + 1) return "0";
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                DigitCnt--;
            }
            while (DigitCnt > DP)
            {
                Value = GetDigitData(DigitCnt, 1);
                if (Value != 0 || DigitCnt <= (DP + 1) || flg)
                {
                    s.Append(Value);
                    flg = true;
                }
                DigitCnt--;
            }
            if (DP > 0)
            {
                s.Append('.');
                for (; DP > 0; DP--)
                    s.Append(GetDigitData(DP, 1));
            }
            return s.ToString();
        }
        /// <summary>
        /// Sets DotPoint to AmtDpCt and leaves it there, reinterpreting the lowest two digits as
        /// cents without shifting: 5 stored at DotPoint 0 prints "0.05" and stays at DotPoint 2.
        /// The scan starts at position 18.
        /// </summary>
        public string toFormatedAmountString()
        {
            StringBuilder s = new StringBuilder();
            int DP = AmtDpCt;
            int i;
            int DigitCnt;
            int Value;
            bool flg = false;
            DotPoint = (DP);
            DigitCnt = AreaBytes - DP;
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                DigitCnt--;
            }
            while (DigitCnt > DP)
            {
                Value = GetDigitData(DigitCnt, 1);
                if (Value != 0 || DigitCnt <= (DP + 1) || flg)
                {
                    s.Append(Value);
                    flg = true;
                }
                DigitCnt--;
            }
            if (DP > 0)
            {
                s.Append(".");
                for (; DP > 0; DP--)
                    s.Append(GetDigitData(DP, 1));
            }
            return s.ToString();
        }
        /// <summary>
        /// Writes a leading space, then '-', then AmountSign with its spaces removed, then the
        /// amount with two decimals and commas. Like the plain overload, it leaves DotPoint at
        /// AmtDpCt.
        /// </summary>
        public string toFormatedAmountString(char[] AmountSign)
        {
            StringBuilder s = new StringBuilder();
            int DP = AmtDpCt;
            int i;
            int DigitCnt;
            int Value;
            bool flg = false;
            DotPoint = DP;
            DigitCnt = AreaBytes - DP;
            s.Append(' ');
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                DigitCnt--;
            }
            if (AmountSign != null)
            {
                for (i = 0; i < AmountSign.Length; i++)
                {
                    if (AmountSign[i] != ' ')
                        s.Append(AmountSign[i]);
                }
            }
            while (DigitCnt > DP)
            {
                Value = GetDigitData(DigitCnt, 1);
                if (Value != 0 || DigitCnt <= (DP + 1) || flg)
                {
                    s.Append(Value);
                    // DP is AmtDpCt here, so positions 6, 9 and 12 are the thousands, millions and
                    // billions digits, and a comma follows each once digits have started:
                    // 1234567.89 with a null AmountSign prints " 1,234,567.89". Larger integer
                    // parts get no further commas.
                    if (DP == 2)
                    {
                        switch (DigitCnt)
                        {
                            case 6:
                            case 9:
                            case Digit12:
                                s.Append(",");
                                break;
                        }
                    }
                    flg = true;
                }
                DigitCnt--;
            }
            if (DP > 0)
            {
                s.Append('.');
                for (; DP > 0; DP--)
                    s.Append(GetDigitData(DP, 1));
            }
            return s.ToString();
        }
        /// <summary>
        /// Works like toFormatedAmountString with QtyDpCt decimals and no commas, and likewise
        /// leaves DotPoint at QtyDpCt.
        /// </summary>
        public string toFormatedQuantityString()
        {
            StringBuilder s = new StringBuilder();
            int DP = DotPoint = QtyDpCt;
            int DigitCnt;
            int Value;
            bool flg = false;
            DigitCnt = AreaBytes - DP;
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                s.Append('-');
                DigitCnt--;
            }
            while (DigitCnt > DP)
            {
                Value = GetDigitData(DigitCnt, 1);
                if (Value != 0 || DigitCnt <= (DP + 1) || flg)
                {
                    s.Append(Value);
                    flg = true;
                }
                DigitCnt--;
            }
            if (DP > 0)
            {
                // a counts the decimals while DP itself steps down from QtyDpCt to 1 as the digit
                // position.
                int a = DP;
                s.Append('.');
                for (; a > 0; a--)
                    s.Append(GetDigitData(DP--, 1));
            }
            return s.ToString();
        }
        /// <summary>
        /// Reads each byte as two decimal digits into an int, fraction digits included, then
        /// divides by 10 DotPoint times, truncating toward zero: 1234 at DotPoint 2 gives 12, and
        /// its negative gives -12. The whole digit string must fit in an int. The sign nibble is
        /// cleared in EBCDArea and not put back, so the object reads as positive afterwards.
        /// </summary>
        public int GetInt()
        {
            int work = 0;
            int MinusFlg = 1;
            int i;
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                MinusFlg = -1;
                EBCDArea[0] &= PLUS;
            }
            for (i = 0; i <= AreaBytes / 2 - 1; i++)
            {
                // A 0xF high nibble in any byte is taken as the sign and cleared, so it is not
                // read as the digit 15.
                if ((EBCDArea[i] & MINUS) == MINUS)
                {
                    MinusFlg = -1;
                    EBCDArea[i] &= PLUS;
                }
                work *= 100;
                work += (EBCDArea[i] & PLUS);
                work += ((EBCDArea[i] >> 4) & PLUS) * 10;
            }
            if (DotPoint > 0)
            {
                for (i = 0; i < DotPoint; i++)
                    work /= 10;
            }
            return work * MinusFlg;
        }
        /// <summary>
        /// Counts decimals up to the last non-zero one, scanning from digit 1 upward: 1.2300 at
        /// DotPoint 4 finds digit 3 first and returns 4 - 3 + 1 = 2. All-zero decimals return 0.
        /// </summary>
        public int GetDecimalDigit()
        {
            for (int i = 1; i <= DotPoint; i++)
            {
                if (GetDigitData(i, 1) != 0)
                {
                    return DotPoint - i + 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Digit is the lowest of Width positions. Adr comes from the highest position, and an odd
        /// position means the low nibble: Digit 1 reads byte 9's low nibble, Digit 2 its high
        /// nibble, and Digit 1 with Width 2 returns both as one two-digit value. Digits are read
        /// highest first, stepping to the next byte after each low nibble.
        /// </summary>
        public int GetDigitData(int Digit, int Width)
        {
            Digit = Digit + Width - 1;
            int Adr = (AreaBytes - Digit) / 2;
            bool flag = false;
            int work = 0;
            if ((Digit % 2) > 0)
                flag = true;
            for (int i = 0; i < Width; i++)
            {
                work *= 10;
                if (flag)
                {
                    work += ((EBCDArea[Adr] & PLUS));
                    flag = false;
                    Adr++;
                }
                else
                {
                    work += ((EBCDArea[Adr] & MINUS) >> 4) & PLUS;
                    flag = true;
                }
            }
            return work;
        }
        /// <summary>
        /// Writes the last Width decimal digits of Value, lowest first, starting at position Digit
        /// and moving up, stepping to the previous byte after each high nibble; the other nibble of
        /// each byte is kept. Value % pw drops higher digits. Positions 22 and above give a
        /// negative Adr and write nothing. Otherwise Value is returned as passed, which is also 0
        /// when writing a zero.
        /// </summary>
        public int SetDigitData(int Digit, int Width, int Value)
        {
            int Adr = (AreaBytes - Digit) / 2;
            bool flag = false;
            int OrgVal = Value;
            byte work;
            int pw = 1;

            for (int i = 0; i < Width; i++)
            {
                pw *= 10;
            }
            if (Adr < 0 || Adr > (AreaBytes / 2))
                return 0;  // overflow error

            Value = Value % pw;
            if ((Digit % 2) > 0)
                flag = true;
            for (int i = 0; i < Width; i++)
            {
                if (flag)
                {
                    work = (byte)(Value % 10);
                    EBCDArea[Adr] &= MINUS;
                    EBCDArea[Adr] |= work;
                    flag = false;
                }
                else
                {
                    work = (byte)((Value % 10) << 4 & MINUS);
                    EBCDArea[Adr] &= PLUS;
                    EBCDArea[Adr] |= work;
                    flag = true;
                    Adr--;
                }
                Value /= 10;
            }
            return OrgVal;
        }
        /// <summary>
        /// Returns how many integer digits the value has, from the highest non-zero position above
        /// DotPoint, plus one for a minus sign; a zero integer part gives 0, or 1 when negative.
        /// The sign is cleared for the scan and put back afterwards.
        /// </summary>
        public int GetIntDigit()
        {
            int i = AreaBytes;
            bool MinusFlg = IsMinus();
            int Cnt = 0;
            if (MinusFlg)
                ChangeSign();
            for (int j = 1; j <= (AreaBytes - DotPoint); i--, j++)
            {
                if (i == AreaBytes)
                {
                    // Position 20 shares its nibble with the sign; after the sign has been
                    // cleared, a decimal digit there is passed over and the search goes on from
                    // position 19.
                    if ((EBCDArea[0] & MINUS) != MINUS || (EBCDArea[0] & MINUS) == 0)
                        continue;
                    Cnt = i - DotPoint;
                    break;
                }
                else if (GetDigitData(i, 1) != 0)
                {
                    Cnt = i - DotPoint;
                    break;
                }
            }
            if (MinusFlg)
            {
                ChangeSign();
                Cnt++;
            }
            return Cnt;
        }
        /// <summary>
        /// Only the 0xF nibble counts, so a zero parsed from "-0" still reports true until
        /// ChangeSign or arithmetic clears the sign.
        /// </summary>
        public bool IsMinus()
        {
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Flips the 0xF sign nibble in byte 0. A value IsZero accepts is forced positive instead,
        /// so no negative zero is created.
        /// </summary>
        public EBCD ChangeSign()
        {
            if (IsZero())
            {
                EBCDArea[0] &= PLUS;
                return this;
            }
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                EBCDArea[0] &= PLUS;
            }
            else
            {
                EBCDArea[0] |= MINUS;
            }
            return this;
        }
        /// <summary>
        /// Ignores the high nibble of byte 0, so a value whose only set nibble is the sign or digit
        /// 20 counts as zero.
        /// </summary>
        public bool IsZero()
        {
            for (int i = 0; i < AreaBytes / 2; i++)
            {
                if (i == 0)
                {
                    if ((EBCDArea[0] & PLUS) != 0)
                        return false;
                }
                else if (EBCDArea[i] != 0)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Scans the bytes right to left, so each digit found goes to the next higher position. A
        /// '-' anywhere marks the value negative, bytes below 0x20 and any other character are
        /// skipped, and one trailing zero byte is dropped. An empty array only resets DotPoint.
        /// "-12.5" yields 125 at DotPoint 1, negative.
        /// </summary>
        public void fromFormatedString(byte[] Area)
        {
            int Value = 0;
            int digit = Area.Length - 1;
            int digit_cnt = 1;
            DotPoint = 0;

            if (Area.Length == 0)
                return;
            else
            {
                b_clear_exe(EBCDArea, AreaBytes / 2);
                if (Area[digit] == 0)
                {
                    digit--;
                }
                for (int i = digit; i >= 0; i--)
                {
                    Value = (int)Area[i];
                    if (Value < 0x20)
                        continue;
                    switch (Value)
                    {
                        case '-':
                            EBCDArea[0] = MINUS;
                            break;
                        case '.':
                            // digit_cnt is one past the number of digits already placed, so this
                            // is the count of fraction digits.
                            DotPoint = digit_cnt - 1;
                            break;
                        case ' ':
                            break;
                    }

                    if (Value >= '0' && Value <= '9')
                    {
                        Value -= '0';
                        SetDigitData(digit_cnt++, 1, Value);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Sets or clears one bit of a digit's nibble, addressed as in GetBitData.
        /// </summary>
        public void ChangeBitData(bool IsSet, int Digit, int Bit)
        {
            if (IsSet)
                SetBitData(Digit, Bit);
            else
                ResetBitData(Digit, Bit);
        }

        /// <summary>
        /// Addresses Digit's nibble as GetDigitData does and picks one of its four bits. The mask
        /// starts at bit 0 of the high nibble (0x10) for even positions or of the low nibble (0x01)
        /// for odd ones, and is shifted by 1, 2 or 3 for BIT1, BIT2 or BIT3; any other Bit acts as
        /// BIT0. Digit 3 with BIT2 tests 0x04 in byte 8.
        /// </summary>
        public bool GetBitData(int Digit, int Bit)
        {
            int Adr = (AreaBytes - Digit) / 2;
            char BitSwitch = (char)0x10;

            if ((Digit % 2) > 0)
                BitSwitch = (char)0x01;

            switch (Bit)
            {
                case BIT1:
                    BitSwitch <<= 1;
                    break;
                case BIT2:
                    BitSwitch <<= 2;
                    break;
                case BIT3:
                    BitSwitch <<= 3;
                    break;
            }
            if ((EBCDArea[Adr] & BitSwitch) == BitSwitch)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ORs the same mask GetBitData tests into the byte, leaving its other bits alone.
        /// </summary>
        public void SetBitData(int Digit, int Bit)
        {
            int Adr = (AreaBytes - Digit) / 2;
            char BitSwitch = (char)0x10;

            if ((Digit % 2) > 0)
                BitSwitch = (char)0x01;

            switch (Bit)
            {
                case BIT1:
                    BitSwitch <<= 1;
                    break;
                case BIT2:
                    BitSwitch <<= 2;
                    break;
                case BIT3:
                    BitSwitch <<= 3;
                    break;
            }
            EBCDArea[Adr] |= (byte)BitSwitch;
        }

        public void ResetBitData(int Digit, int Bit)
        {
            int Adr = (AreaBytes - Digit) / 2;
            char BitSwitch = (char)0x10;

            if ((Digit % 2) > 0)
                BitSwitch = (char)0x01;

            switch (Bit)
            {
                case BIT1:
                    BitSwitch <<= 1;
                    break;
                case BIT2:
                    BitSwitch <<= 2;
                    break;
                case BIT3:
                    BitSwitch <<= 3;
                    break;
            }
            // Inverting the mask with 0xff and AND-ing clears just that one bit.
            BitSwitch ^= (char)0xff;
            EBCDArea[Adr] &= (byte)BitSwitch;
        }
        /// <summary>
        /// Clears the area and writes the magnitude two digits per byte from the last byte up, then
        /// shifts left DotPoint places, so the int becomes the whole-number part at the current
        /// scale: SetInt(7) at DotPoint 2 stores 700, read as 7.00. Zero leaves the area cleared.
        /// The sign is set after the shift.
        /// </summary>
        public void SetInt(int IntData)
        {
            int j = AreaBytes / 2 - 1;
            bool FlagMinus = false;
            b_clear_exe(EBCDArea, AreaBytes / 2);
            if (IntData < 0)
            {
                FlagMinus = true;
                IntData *= -1;
            }
            for (; IntData > 0;)
            {
                char dat;
                dat = (char)(IntData % 10);
                IntData /= 10;
                // The low nibble takes the lower digit and the high nibble the next one; the
                // second division moves on to the next pair.
                EBCDArea[j--] = (byte)((dat | ((IntData % 10 << 4) & MINUS)));
                IntData /= 10;
            }
            b_lshiftn(EBCDArea, AreaBytes / 2, DotPoint);
            if (FlagMinus)
                EBCDArea[0] |= (byte)MINUS;
            return;
        }
        /// <summary>
        /// Works as SetInt does, for a long; digits that the DotPoint shift pushes above position
        /// 20 are lost.
        /// </summary>
        public void SetLong(long IntData)
        {
            int j = AreaBytes / 2 - 1;
            bool FlagMinus = false;

            b_clear_exe(EBCDArea, AreaBytes / 2);
            if (IntData < 0)
            {
                FlagMinus = true;
                IntData *= -1;
            }
            for (; IntData > 0;)
            {
                char dat;
                dat = (char)(IntData % 10);
                IntData /= 10;
                EBCDArea[j--] = (byte)(dat | ((IntData % 10 << 4) & MINUS));
                IntData /= 10;
            }
            b_lshiftn(EBCDArea, AreaBytes / 2, DotPoint);
            if (FlagMinus)
                EBCDArea[0] |= (byte)MINUS;
            return;
        }
        /// <summary>
        /// Works as GetInt does, with a long accumulator, and also clears the stored sign nibble;
        /// the full digit string, fraction included, must fit in a long before the DotPoint
        /// divisions.
        /// </summary>
        public long GetLong()
        {
            long work = 0;
            int MinusFlg = 1;
            int i;
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                MinusFlg = -1;
                EBCDArea[0] &= PLUS;
            }
            for (i = 0; i <= AreaBytes / 2 - 1; i++)
            {
                if ((EBCDArea[i] & MINUS) == MINUS)
                {
                    MinusFlg = -1;
                    EBCDArea[i] &= PLUS;
                }
                work *= 100;
                work += (EBCDArea[i] & PLUS);
                work += ((EBCDArea[i] >> 4) & PLUS) * 10;
            }
            if (DotPoint > 0)
            {
                for (i = 0; i < DotPoint; i++)
                {
                    work /= 10;
                }
            }
            work *= MinusFlg;
            return work;
        }
        /// <summary>
        /// Returns the signed value of the whole digit string with no division: 1234 at DotPoint 2
        /// returns 1234. It sets DotPoint to 0 and clears the stored sign, so afterwards the object
        /// holds the positive integer 1234.
        /// </summary>
        public long GetAbsLong()
        {
            long work = 0;
            int MinusFlg = 1;
            int i;
            DotPoint = 0;
            if ((EBCDArea[0] & MINUS) == MINUS)
            {
                MinusFlg = -1;
                EBCDArea[0] &= PLUS;
            }
            for (i = 0; i <= AreaBytes / 2 - 1; i++)
            {
                if ((EBCDArea[i] & MINUS) == MINUS)
                {
                    MinusFlg = -1;
                    EBCDArea[i] &= PLUS;
                }
                work *= 100;
                work += (EBCDArea[i] & PLUS);
                work += ((EBCDArea[i] >> 4) & PLUS) * 10;
            }
            work *= MinusFlg;
            return work;
        }
        public EBCD Inc()
        {
            Add(1);
            return this;
        }
        /// <summary>
        /// The int becomes a DotPoint-0 operand and is added to the raw digits with no scaling, so
        /// Inc on 12.34 at DotPoint 2 gives 12.35.
        /// </summary>
        public EBCD Add(int Val1)
        {
            EBCD Num1 = new EBCD(Val1);
            EBCDArea = b_add_main(EBCDArea, AreaBytes / 2, Num1.EBCDArea, AreaBytes / 2);
            return this;
        }
        /// <summary>
        /// Digits are added position by position and the argument's DotPoint is ignored, so both
        /// values must share DotPoint. The argument is copied because b_add_main may overwrite its
        /// digits and sign.
        /// </summary>
        public EBCD Add(EBCD CalcBCD)
        {
            EBCD Num = new EBCD(CalcBCD);
            EBCDArea = b_add_main(EBCDArea, AreaBytes / 2, Num.EBCDArea, AreaBytes / 2);
            return this;
        }
        /// <summary>
        /// b_sub_main negates the copy and adds it, so the caller's argument is untouched and the
        /// same DotPoint rule as Add applies.
        /// </summary>
        public EBCD Sub(EBCD CalcBCD)
        {
            EBCD Num = new EBCD(CalcBCD);
            EBCDArea = b_sub_main(EBCDArea, AreaBytes / 2, Num.EBCDArea, AreaBytes / 2);
            return this;
        }
        /// <summary>
        /// The int is subtracted from the raw digits with no DotPoint scaling, as in Add(int).
        /// </summary>
        public EBCD Sub(int Val1)
        {
            EBCD Num = new EBCD(Val1);
            EBCDArea = b_sub_main(EBCDArea, AreaBytes / 2, Num.EBCDArea, AreaBytes / 2);
            return this;
        }
        /// <summary>
        /// The right shift by the argument's DotPoint after the multiply is what brings the
        /// product back to this.DotPoint places: 3 × 2.50 at DotPoint 0 and 2 gives 750, shifted
        /// right 2 to 7. Digits shifted out there are dropped, not rounded, and the product must
        /// fit in 20 digits. The argument is copied because it may be shifted and has its sign
        /// cleared.
        /// </summary>
        public EBCD Mul(EBCD CalcBCD)
        {
            EBCD Num = new EBCD(CalcBCD);
            // 2.50 × 3 at DotPoint 2 and 0: 3 becomes 300 with Num.DotPoint 2, 250 × 300 = 75000,
            // and shifting right 2 gives 750 = 7.50.
            if (DotPoint > Num.DotPoint)
            {
                b_lshiftn(Num.EBCDArea, AreaBytes / 2, DotPoint - Num.DotPoint);
                Num.DotPoint = DotPoint;
            }
            EBCDArea = b_mul_main(EBCDArea, AreaBytes / 2,
                                  Num.EBCDArea, AreaBytes / 2);
            b_rshiftn(EBCDArea, AreaBytes / 2, Num.DotPoint);
            return this;
        }
        /// <summary>
        /// The int is taken at DotPoint 0, so the quotient's scale is only right when this value is
        /// also at DotPoint 0: 10 / 4 with ROUNDUP gives 3.
        /// </summary>
        public EBCD Div(int Val1)
        {
            EBCD Num = new EBCD(Val1);
            return Div(Num);
        }
        /// <summary>
        /// A zero divisor leaves the value unchanged. The dividend is shifted left DotPoint places
        /// to cancel the divisor's scale, which is taken to equal this.DotPoint, plus one guard
        /// digit for rounding. For 10.00 / 4.00 at DotPoint 2, 1000 becomes 1000000, dividing by
        /// 400 gives 2500, ROUNDUP adds 5 to make 2505, and the shift right gives 250, read as
        /// 2.50.
        /// </summary>
        public EBCD Div(EBCD CalcBCD)
        {
            EBCD Num = new EBCD(CalcBCD);
            bool FlagMinus = false;
            if (CalcBCD.IsZero() == true) return this;
            b_lshiftn(EBCDArea, AreaBytes / 2, DotPoint + 1);
            EBCDArea = b_div_main(EBCDArea, AreaBytes / 2, Num.EBCDArea, AreaBytes / 2);
            EBCD Work = new EBCD();
            // The sign is taken off so that the rounding 5 is added to the magnitude, which rounds
            // halves away from zero; it is restored after the guard digit is dropped.
            if (IsMinus())
            {
                FlagMinus = true; ChangeSign();
            }
            switch (RoundMode)
            {
                case ROUNDUP:
                    Work.SetInt(5);
                    // b_add_main works in place on EBCDArea, so its return value is not needed
                    // here.
                    b_add_main(EBCDArea, AreaBytes / 2, Work.EBCDArea, AreaBytes / 2);
                    break;
                case ROUNDCUT:
                case NOROUND:
                    break;
            }
            // Dropping the guard digit without ROUNDUP truncates toward zero.
            b_rshiftn(EBCDArea, AreaBytes / 2, 1);
            if (FlagMinus)
                ChangeSign();
            return this;
        }

        public bool IsDigitData(int Digit, int Value)
        {
            if (GetDigitData(Digit, 1) == Value)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Moves every digit up count positions, multiplying by 10 per step and keeping the sign;
        /// DotPoint is unchanged and digits pushed past position 20 are lost.
        /// </summary>
        public EBCD ShiftLeft(int count)
        {
            EBCDArea = b_lshiftn(EBCDArea, AreaBytes / 2, count);
            return this;
        }
        /// <summary>
        /// Moves every digit down count positions, dropping the lowest digits and truncating toward
        /// zero; a result of zero loses its minus sign.
        /// </summary>
        public EBCD ShiftRigth(int count)
        {
            EBCDArea = b_rshiftn(EBCDArea, AreaBytes / 2, count);
            return this;
        }
        private byte[] b_clear_exe(byte[] data, int size)
        {
            for (int i = 0; i < size; i++)
                data[i] = 0;
            return data;
        }
        /// <summary>
        /// Repeats the one-digit shift n times; an n of 0 or less does nothing.
        /// </summary>
        protected byte[] b_lshiftn(byte[] data, int datalen, int n)
        {
            while (n-- > 0)
                b_lshift_exe(data, datalen);
            return data;
        }
        /// <summary>
        /// Each byte takes its own low nibble as its high nibble and the next byte's high nibble as
        /// its low one, and the last byte gets a 0 low nibble. The 0xF sign in byte 0 is pushed out
        /// with the top digit, and b_rev_exe sets it again unless the result is zero.
        /// </summary>
        protected byte[] b_lshift_exe(byte[] data, int datalen)
        {
            int sign;
            int i;

            sign = b_sign_exe(data, datalen);

            for (i = 0; i < datalen - 1; i++)
            {
                data[i] <<= 4;
                data[i] &= MINUS;
                data[i] |= (byte)((data[i + 1] >> 4) & PLUS);
            }
            data[i] <<= 4; data[i] &= MINUS;

            if (sign == MINUS)
                b_rev_exe(data, datalen);

            return data;
        }
        protected byte[] b_rshiftn(byte[] data, int datalen, int n)
        {
            while (n-- > 0)
                b_rshift_exe(data, datalen);
            return data;
        }
        /// <summary>
        /// The sign is cleared first so the 0xF nibble is not shifted into the digits. Each byte
        /// takes the previous byte's low nibble as its high nibble, the lowest digit falls off, and
        /// byte 0 gets a 0 high nibble before the sign is restored. Shifting -5 once gives 0, which
        /// b_rev_exe leaves positive.
        /// </summary>
        protected byte[] b_rshift_exe(byte[] data, int datalen)
        {
            int i, sign;

            if ((sign = b_sign_exe(data, datalen)) == MINUS)
                data[0] = b_abs_exe(data[0]);

            for (i = datalen - 1; i > 0; i--)
            {
                data[i] >>= 4;
                data[i] &= PLUS;
                data[i] |= (byte)((data[i - 1] << 4) & MINUS);
            }
            data[0] >>= 4; data[0] &= PLUS;

            if (sign == MINUS)
                b_rev_exe(data, datalen);

            return data;
        }
        /// <summary>
        /// Toggles the sign nibble of byte 0 in place, except on a zero value, where b_zero_ck_exe
        /// clears it instead; the same array is returned.
        /// </summary>
        private byte[] b_rev_exe(byte[] data, int size)
        {
            byte[] flg = data;

            if (b_zero_ck_exe(data, size) == 0)
                return flg;

            if ((data[0] & MINUS) == MINUS)
            {
                data[0] &= PLUS;
                return flg;
            }
            data[0] |= MINUS;
            return flg;
        }
        /// <summary>
        /// Returns MINUS for a non-zero negative value, PLUS for a non-zero positive one and 0 for
        /// zero. The sign nibble is cleared for the scan and put back only on the MINUS path, so a
        /// negative zero comes out with its sign removed.
        /// </summary>
        private int b_sign_exe(byte[] data, int size)
        {
            int i;

            int sign = 0;
            int ptr = 0;

            if ((data[ptr] & MINUS) == MINUS)
            {
                data[ptr] &= PLUS;
                sign = 1;
            }

            for (i = 0; i < size; i++)
            {
                if (data[ptr] != 0)
                {
                    if (sign == 1)
                    {
                        data[0] |= MINUS;
                        return MINUS;
                    }
                    else return PLUS;
                }
                ptr++;
            }
            return 0;
        }
        /// <summary>
        /// Returns the number of significant digits by counting leading zero nibbles, with a 0xF
        /// high nibble counted as zero, and subtracting that count from size * 2. For 10 bytes
        /// ending 0x01 0x23 with zeros before them, 17 leading nibbles are counted and 3 is
        /// returned. A result of 0 also clears the sign nibble.
        /// </summary>
        private int b_zero_ck_exe(byte[] data, int size)
        {
            int i;
            int ptr = 0;
            byte[] flg = data;
            int cnt;

            i = size;
            cnt = 0;
            while (i > 0)
            {
                if (HI_DIGIT(flg[ptr]) != PLUS && HI_DIGIT(flg[ptr]) != 0)
                    break;
                cnt++;
                if (LO_DIGIT(flg[ptr]) != 0)
                    break;
                cnt++;
                i--;
                ptr++;
            }
            cnt = size * 2 - cnt;
            if (cnt == 0)
                data[0] &= PLUS;

            return cnt;
        }
        /// <summary>
        /// A sign-marked byte 0 gives 15 from HI_DIGIT.
        /// </summary>
        private byte HI_DIGIT(byte c)
        {
            return ((byte)((c & MINUS) >> 4 & PLUS));
        }
        private byte LO_DIGIT(byte c)
        {
            return ((byte)(c & PLUS));
        }
        /// <summary>
        /// Adds in sign-magnitude form with the result in dat1. Like signs add magnitudes and keep
        /// the sign; unlike signs subtract the smaller magnitude from the larger, chosen by
        /// b_cmp_exe, and take the larger one's sign. When dat2 is larger, the difference is formed
        /// in dat2 and copied into dat1, so dat2 is overwritten. A zero dat2 returns dat1
        /// untouched. For 3 + (-5), dat2 becomes 5 - 3 = 2, is negated and copied, giving -2.
        /// </summary>
        protected byte[] b_add_main(byte[] dat1, int size1, byte[] dat2, int size2)
        {
            int sign1, sign2;
            sign1 = b_sign_exe(dat1, size1);
            if ((sign2 = b_sign_exe(dat2, size2)) == 0) return dat1;
            if (sign1 == MINUS)
            {
                dat1[0] = b_abs_exe(dat1[0]);
                if (sign2 == MINUS)
                {
                    dat2[0] = b_abs_exe(dat2[0]);
                    b_add_exe(dat1, size1, dat2, size2);
                    return b_rev_exe(dat1, size1);
                }
                // Equal magnitudes fall through to the dat2 - dat1 path, so -5 + 5 yields a
                // positive 0.
                if (b_cmp_exe(dat1, size1, dat2, size2) > 0)
                {
                    b_sub_exe(dat1, size1, dat2, size2);
                    return b_rev_exe(dat1, size1);
                }
                b_sub_exe(dat2, size2, dat1, size1);
                return b_copy_exe(dat1, size1, dat2, size2);
            }
            if (sign2 == MINUS)
            {
                dat2[0] = b_abs_exe(dat2[0]);
                if (b_cmp_exe(dat1, size1, dat2, size2) > 0)
                    return b_sub_exe(dat1, size1, dat2, size2);
                b_sub_exe(dat2, size2, dat1, size1);
                b_rev_exe(dat2, size2);
                return b_copy_exe(dat1, size1, dat2, size2);
            }
            return b_add_exe(dat1, size1, dat2, size2);
        }
        private byte b_abs_exe(byte data)
        {
            if ((data & MINUS) == MINUS)
                data &= PLUS;
            return data;
        }
        /// <summary>
        /// Adds dst into src digit by digit from the last byte, low nibble then high nibble,
        /// carrying 1 whenever a digit sum passes 9; both arrays must be sign-free. A carry out of
        /// the top nibble is dropped. The second loop carries through the extra leading bytes when
        /// src is longer than dst.
        /// </summary>
        private byte[] b_add_exe(byte[] src, int srclen, byte[] dst, int dstlen)
        {
            byte[] flg = src;
            byte bc, dc;
            byte c;
            int srcptr = srclen - 1, dstptr = dstlen - 1;
            c = 0;
            while (srclen > 0 && dstlen > 0)
            {
                bc = src[srcptr];
                dc = dst[dstptr];
                char dat = (char)((bc & PLUS) + (dc & PLUS) + c);
                c = 0;
                if (dat > 9) { c = 1; dat = (char)(dat - 10); }
                char dat2 = (char)(((bc >> 4) & PLUS) + ((dc >> 4) & PLUS) + c);
                c = 0;
                if (dat2 > 9)
                {
                    c = 1; dat2 = (char)(dat2 - 10);
                }
                bc = (byte)((dat2 << 4 & MINUS) + dat);
                src[srcptr] = bc;
                srclen--;
                dstlen--;
                srcptr--;
                dstptr--;
            }
            if (srclen > 0)
            {
                while (srclen-- > 0)
                {
                    bc = src[srcptr];
                    dc = 0;
                    char dat = (char)((bc & PLUS) + (dc & PLUS) + c);
                    c = 0;
                    if (dat > 9) { c = 1; dat = (char)(dat - 10); }
                    char dat2 = (char)(((bc >> 4) & PLUS) + ((dc >> 4) & PLUS) + c);
                    c = 0;
                    if (dat2 > 9)
                    {
                        c = 1; dat2 = (char)(dat2 - 10);
                    }
                    bc = (byte)((dat2 << 4 & MINUS) + dat);
                    src[srcptr] = bc;
                    srcptr--;
                }
            }
            return flg;
        }
        /// <summary>
        /// Subtracts dst from src in place with a decimal borrow per nibble; both arrays must be
        /// sign-free. The callers here only call it when src is at least dst, so no borrow is left
        /// over; if one were, the 0xF nibble is ORed into byte 0.
        /// </summary>
        private byte[] b_sub_exe(byte[] src, int srclen, byte[] dst, int dstlen)
        {
            byte bc, dc;
            byte c;
            int srcptr = srclen - 1, dstptr = dstlen - 1;
            c = 0;
            while (srclen > 0 && dstlen > 0)
            {
                bc = src[srcptr];
                dc = dst[dstptr];
                int dat = (bc & PLUS) - (dc & PLUS) - c;
                c = 0;
                if (dat < 0) { c = 1; dat = dat + 10; }
                int dat2 = ((bc >> 4) & PLUS) - ((dc >> 4) & PLUS) - c; c = 0;
                if (dat2 < 0)
                {
                    c = 1; dat2 = dat2 + 10;
                }
                bc = (byte)((dat2 << 4 & MINUS) + dat);
                src[srcptr] = bc;
                srclen--;
                dstlen--;
                srcptr--;
                dstptr--;
            }
            if (srclen > 0)
            {
                while (srclen-- > 0)
                {
                    bc = src[srcptr];
                    dc = 0;
                    int dat = (bc & PLUS) - (dc & PLUS) - c;
                    c = 0;
                    if (dat < 0) { c = 1; dat = dat + 10; }
                    int dat2 = ((bc >> 4) & PLUS) - ((dc >> 4) & PLUS) - c; c = 0;
                    if (dat2 < 0)
                    {
                        c = 1; dat2 = dat2 + 10;
                    }
                    bc = (byte)((dat2 << 4 & MINUS) + dat);
                    srcptr--;
                }
            }
            if (c > 0)
                src[0] |= (byte)MINUS;
            return src;
        }
        /// <summary>
        /// Compares two sign-free arrays from the most significant byte; a packed byte orders the
        /// same as its two digits, so the first differing byte decides. Only size1 bytes are read,
        /// so dat2 must be at least that long. Returns -1, 0 or 1.
        /// </summary>
        private int b_cmp_exe(byte[] dat1, int size1, byte[] dat2, int size2)
        {
            int i;
            byte[] ptr1 = dat1;
            byte[] ptr2 = dat2;
            int idx1 = 0;
            int idx2 = 0;
            for (i = size1; i > 0; i--)
            {
                if (ptr1[idx1] < ptr2[idx2]) return -1;
                if (ptr1[idx1] > ptr2[idx2]) return 1;
                idx1++;
                idx2++;
            }
            return 0;
        }
        /// <summary>
        /// Copies sbuf into dbuf right-aligned and carries sbuf's sign nibble over to dbuf[0],
        /// restoring sbuf's own sign too. When sbuf is longer, only its last dsize bytes are kept.
        /// </summary>
        private byte[] b_copy_exe(byte[] dbuf, int dsize, byte[] sbuf, int ssize)
        {
            int minus;
            if (dsize == 0) return dbuf;
            if (ssize == 0) return (b_clear_exe(dbuf, dsize));

            if ((sbuf[0] & MINUS) == MINUS)
            {
                minus = MINUS;
                sbuf[0] &= PLUS;
            }
            else
                minus = PLUS;

            if (ssize < dsize)
            {
                b_clear_exe(dbuf, ssize);
                b_memcpy(dbuf, dsize - ssize, sbuf, 0, ssize);
            }
            else
            {
                b_memcpy(dbuf, 0, sbuf, ssize - dsize, dsize);
            }

            if (minus == MINUS)
            {
                sbuf[0] |= (byte)MINUS;
                dbuf[0] |= (byte)MINUS;
            }
            return dbuf;
        }
        protected byte[] b_memcpy(byte[] dst, int dststart, byte[] src, int srcstart, int size)
        {
            Array.Copy(src, srcstart, dst, dststart, size);
            return dst;
        }
        /// <summary>
        /// Subtraction is done as addition of dat2 with its sign flipped, and dat2 is modified.
        /// </summary>
        protected byte[] b_sub_main(byte[] dat1, int size1, byte[] dat2, int size2)
        {
            b_rev_exe(dat2, size2);
            return (b_add_main(dat1, size1, dat2, size2));
        }
        protected byte[] b_mul_main(byte[] dat1, int size1, byte[] dat2, int size2)
        {
            return (b_mul_exe(dat1, size1, dat2, size2));
        }
        /// <summary>
        /// Multiplies in base 100, taking each byte as a value from 0 to 99. For each byte of dat2
        /// from the last, it multiplies each byte of dat1 from the last, adds the partial sum
        /// already at work_area[h - i] and the carry, keeps j % 100 there and carries j / 100. For
        /// 12 × 34, 408 puts 08 at work_area[9] and the carry of 4 lands at work_area[8], giving
        /// 0408.
        /// </summary>
        private byte[] b_mul_exe(byte[] dat1, int datlen1, byte[] dat2, int datlen2)
        {
            int bcptr1;
            int bcptr2;
            int i, h, j, work, c, d, sign, err;
            int dcptr1;
            int dcptr2;
            byte[] bc1 = new byte[AreaBytes / 2];
            byte[] bc2 = new byte[AreaBytes / 2];
            byte[] work_area = new byte[AreaBytes];
            int sign_fg= 0;
            // The product is negative only when exactly one operand is; that operand's sign is
            // cleared here, and with like signs both are cleared.
            if ((dat1[0] & MINUS) == MINUS && (dat2[0] & MINUS) == 0)
            {
                sign_fg = 1;
                dat1[0] &= PLUS;
            }
            else if ((dat1[0] & MINUS) == 0 && (dat2[0] & MINUS) == MINUS)
            {
                sign_fg = 1;
                dat2[0] &= PLUS;
            }
            else
            {
                dat1[0] &= PLUS;
                dat2[0] &= PLUS;
            }
            dcptr1 = datlen1;
            b_clear_exe(work_area, dcptr1);
            err = 0;
            bc2 = dat2;
            dcptr2 = datlen2 - 1;
            for (h = datlen2 - 1; h >= 0; h--)
            {
                c = 0;
                bc1 = dat1;
                bcptr1 = datlen1 - 1;
                bcptr2 = datlen1 - 1;
                i = 0;
                // Index h - i is where the product of dat1's byte i places from the end and dat2's
                // byte h belongs; below 0 it lies beyond the 10-byte result and is not stored.
                while (bcptr2 >= 0)
                {
                    if ((h - i) >= 0)
                        d = bcd_to_int(work_area[h - i]);
                    else
                        d = 0;
                    j = bcd_to_int(bc1[bcptr1]) * bcd_to_int(bc2[dcptr2]) + d + c;
                    if (j >= 100)
                    {
                        c = j / 100;
                        j %= 100;
                    }
                    else
                        c = 0;
                    if ((h - i) >= 0)
                        work_area[h - i] = int_to_bcd(j);
                    bcptr1--;
                    bcptr2--;
                    i++;
                }
                // A carry still left after a row means the product has more digits than fit, and
                // err is set.
                if (c > 0)
                    err = 1;
                dcptr2--;
            }
            // Only the first datlen1 bytes of work_area hold the product; they are copied into
            // dat1 before the error check.
            b_copy_exe(dat1, datlen1, work_area, dcptr1);
            if (err == 1)
                return null;
            if (sign_fg == 1)
                dat1[0] |= (byte)MINUS;
            return (dat1);
        }
        /// <summary>
        /// Long division on magnitudes. The divisor is shifted left by l - m, the difference in
        /// significant digits, so the top digits line up; at each step it is subtracted from the
        /// remainder as often as it fits, the count becomes the next quotient digit, the quotient
        /// shifts up a digit and the divisor down one. The quotient replaces dat1 at the end. A
        /// zero dividend returns as is, a zero divisor returns null, and a non-decimal nibble
        /// returns dat1 unchanged.
        /// </summary>
        private byte[] b_div_exe(byte[] dat1, int datlen1, byte[] dat2, int datlen2, byte[] mod, int modlen)
        {
            int i, j, k, l, m, minus, fminus;
            int ptr1, ptr2;
            byte[] quot = new byte[AreaBytes];
            byte[] work = new byte[AreaBytes];

            if ((l = b_zero_ck_exe(dat1, datlen1)) == 0)
                return (dat1);

            if ((m = b_zero_ck_exe(dat2, datlen2)) == 0)
                return null;

            if (b_norm_exe(dat1, datlen1) == false ||
                b_norm_exe(dat2, datlen2) == false)
                return (dat1);

            ptr1 = AreaBytes / 2;
            ptr2 = AreaBytes / 2;
            b_clear_exe(quot, ptr1);
            b_clear_exe(work, ptr2);
            if ((fminus = b_sign_exe(dat1, datlen1)) == MINUS) dat1[0] = b_abs_exe(dat1[0]);
            if ((minus = b_sign_exe(dat2, datlen2)) == MINUS) dat2[0] = b_abs_exe(dat2[0]);
            // A dividend smaller than the divisor skips the loop and gives a 0 quotient. For
            // 1000000 / 400, l = 7 and m = 3, so 400 becomes 4000000 and the step counts 0, 2, 5,
            // 0, 0 give 2500.
            if (b_cmp_exe(dat1, datlen1, dat2, datlen2) >= 0)
            {
                i = l - m;
                b_lshiftn(dat2, datlen2, i);
                for (;;)
                {
                    j = 0;
                    while (b_cmp_exe(dat1, datlen1, dat2, datlen2) >= 0)
                    {
                        b_sub_exe(dat1, datlen1, dat2, datlen2);
                        j++;
                    }
                    // j is at most 9 because the remainder always stays below ten times the
                    // shifted divisor, so it is a valid BCD digit in the last byte of work.
                    work[ptr2 - 1] = (byte)j;
                    b_add_exe(quot, ptr1, work, ptr2);
                    if (i <= 0) break;
                    b_lshift_exe(quot, ptr1);
                    b_rshift_exe(dat2, datlen2);
                    i--;
                }
            }
            // The remainder left in dat1 is copied to mod, which takes the dividend's sign.
            if (mod != null)
            {
                b_copy_exe(mod, modlen, dat1, datlen1);
                if (fminus == MINUS)
                    b_rev_exe(mod, modlen);
            }

            // The quotient is negative when exactly one operand was; b_rev_exe leaves a zero
            // quotient positive.
            if (fminus != minus)
                b_rev_exe(quot, ptr1);
            return (b_copy_exe(dat1, datlen1, quot, ptr1));
        }
        /// <summary>
        /// Converts one packed byte to its two-digit value: 0x47 gives 47.
        /// </summary>
        private int bcd_to_int(byte c)
        {
            return ((((c >> 4) & PLUS) * 10) + (c & PLUS));
        }
        /// <summary>
        /// Passes a null mod, so no remainder is kept.
        /// </summary>
        protected byte[] b_div_main(byte[] dat1, int size1, byte[] dat2, int size2)
        {
            return (b_div_exe(dat1, size1, dat2, size2, null, 0));
        }
        /// <summary>
        /// Checks that every nibble is 0 to 9, except that the high nibble of the first byte may
        /// also be 15, the sign.
        /// </summary>
        private bool b_norm_exe(byte[] data, int datalen)
        {
            int i;
            int ptr = 0;
            byte[] flg = data;

            for (i = datalen; i > 0; i--)
            {
                if (HI_DIGIT(flg[ptr]) > 9)
                {
                    if (i < datalen) return false;
                    if (HI_DIGIT(flg[ptr]) < 15)
                        return false;
                }
                if (LO_DIGIT(flg[ptr]) > 9)
                    return false;
                ptr++;
            }
            return true;

        }
        /// <summary>
        /// Inverse of bcd_to_int for 0 to 99: 47 gives 0x47.
        /// </summary>
        private byte int_to_bcd(int i)
        {
            return (byte)((((i / 10) << 4) & MINUS) | (i % 10));
        }
    }
}
