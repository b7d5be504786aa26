/*
 * Packs the last two octets of an IPv4 address, with a single check digit of the first two, into
 * one integer offset by a value from today's month and day. Decoding subtracts the same offset, so
 * both sides must run on the same local day, then rebuilds the address from a source address whose
 * check digit matches.
 */
using System;

namespace ZenleZo.Tools.Utils
{
    public static class IPZip
    {
		public static int GenerateProjectionCode(string ipstr)
		{
			string[] a = ipstr.Split('.');
			if (a.Length != 4) return -1;
			if (a[0] == "0") return -1;
			int a1 = Convert.ToInt32(a[0]);
			int a2 = Convert.ToInt32(a[1]);
			int a3 = Convert.ToInt32(a[2]);
			int a4 = Convert.ToInt32(a[3]);

			int v_code = generate_verification_code(a1, a2);
			int t_code = generate_time_code();
			return (v_code << 16) + (a3 << 8) + a4 + t_code;
		}

		public static string decodeCodeWithSourceIp(string source_ip, int projection_code)
		{
			string out_ip = "";
			int[] a = decode_code(projection_code);
			if (a[0] == -1) return out_ip;

			string[] b = source_ip.Split('.');
			if (b.Length != 4) return out_ip;

			int b1 = Convert.ToInt32(b[0]);
			int b2 = Convert.ToInt32(b[1]);
			int b3 = Convert.ToInt32(b[2]);
			int b4 = Convert.ToInt32(b[3]);

			int v_code = generate_verification_code(b1, b2);
			// A source address whose first two octets give a different check digit yields an empty
			// string.
			if (v_code != a[0]) return out_ip;

			out_ip += b[0];
			out_ip += ".";
			out_ip += b[1];
			out_ip += ".";
			out_ip += a[1].ToString();
			out_ip += ".";
			out_ip += a[2].ToString();
			return out_ip;
		}

		private static int generate_verification_code(int ip0, int ip1)
		{
			int ip_verify = (ip0 << 8) + ip1;
			return sum_digit(ip_verify);
		}

		private static int sum_digit(int num)
		{
			int sub = 0;
			while (num >= 10)
			{
				sub += num % 10;
				num /= 10;
			}
			sub += num;

			// Repeats down to one digit, so 49320 gives 18, then 9.
			if (sub >= 10) sub = sum_digit(sub);
			return sub;
		}

		private static int generate_time_code()
		{
			DateTime thisTime = new DateTime();
			thisTime = DateTime.Now;
			// January 1 gives 24.
			return (thisTime.Month - 1) * 31 * 24 + thisTime.Day * 24;
		}

		private static int[] decode_code(int projection_code)
		{
			int[] a = new int[] { -1, -1, -1 };
			projection_code -= generate_time_code();

			a[0] = projection_code >> 16;
			int v = projection_code - (a[0] << 16);
			a[1] = v >> 8;
			a[2] = v - (a[1] << 8);
			return a;
		}
	}
}
