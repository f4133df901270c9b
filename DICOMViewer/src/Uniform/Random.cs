/*
 * Generates uniform pseudo-random numbers with the Mersenne Twister method, using 624 words of
 * state. Initialize fills the state from a seed; Int32 regenerates the whole table once every 624
 * outputs and tempers each word it returns. The 31-bit and floating-point methods are all built on
 * Int32. The default constructor leaves mti_ at 625, so the first Int32 call seeds with 5489.
 */
using System;

namespace DICOMViewer.Uniform
{
	#region Random
	/// <summary>
	/// 一様乱数生成機能を提供するための関数です。
	/// </summary>
	public class Random
	{
		#region Mersenne Twisteテーブル
		/// <summary>
		/// Indexing with the low bit of y adds the constant only when that bit is 1, without a
		/// branch.
		/// </summary>
		private static uint[] mag01 = { 0x0, 0x9908b0df };
		#endregion Mersenne Twisteテーブル

		#region コンストラクタ
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public Random()
		{
		}
		/// <summary>
		/// シード値を指定して生成を行います。
		/// </summary>
		public Random(uint seed)
		{
			Initialize (seed);
		}
		#endregion コンストラクタ

		#region フィールド
		/// <summary>
		/// テーブルの算出の途中結果を退避しているデータです。
		/// </summary>
		private uint[] mt_ = new uint [MT_N];
		/// <summary>
		/// 次に選択するテーブルの位置です。
		/// MT_N + 1を初期値にしています。
		/// </summary>
		private uint mti_ = MT_N + 1;
		#endregion フィールド

		#region 乱数しょきか
		/// <summary>
		/// 一様乱数値を決める初期値を指定して初期化を行います。
		/// </summary>
		public void Initialize(uint seed)
		{
			mt_ [0] = seed & 0xffffffff;
			// Each word is derived from the previous one; the loop leaves mti_ at 624, so the next
			// Int32 call regenerates the table.
			for (this.mti_ = 1; this.mti_ < this.mt_.Length; this.mti_++) {
				this.mt_ [this.mti_] = 1812433253U * (this.mt_ [this.mti_ - 1] ^ (this.mt_ [this.mti_ - 1] >> 30)) + this.mti_;
				this.mt_ [this.mti_] &= 0xffffffff;
			}
		}
		#endregion 乱数しょきか

		#region 生成乱数
		/// <summary>
		/// 32ビットの一様乱数を計算します。
		/// </summary>
		public uint Int32()
		{
			uint y;
			if (this.mti_ >= this.mt_.Length) {
				// mti_ can be 625 only if the generator was never initialized.
				if (this.mti_ == this.mt_.Length + 1)
					Initialize(5489);
				uint i;
				// The first 227 words mix with word i+397; the rest use the wrapped index i-227;
				// the last word wraps around to word 0.
				for (i = 0; i < this.mt_.Length - 397; i++) {
					y = (this.mt_ [i] & 0x80000000) | (this.mt_ [i + 1] & 0x7fffffff);
					this.mt_ [i] = this.mt_ [i + 397] ^ (y >> 1) ^ mag01 [y & 0x1];
				}
				for (; i < this.mt_.Length - 1; i++) {
					y = (this.mt_ [i] & 0x80000000) | (this.mt_ [i + 1] & 0x7fffffff);
					this.mt_ [i] = this.mt_ [i + (397 - mt_.Length)] ^ (y >> 1) ^ mag01 [y & 0x1];
				}
				y = (this.mt_ [mt_.Length - 1] & 0x80000000) | (this.mt_ [0] & 0x7fffffff);
				this.mt_ [mt_.Length - 1] = this.mt_ [397 - 1] ^ (y >> 1) ^ mag01 [y & 0x1];
				this.mti_ = 0;
			}
			y = this.mt_ [this.mti_++];
			
			// Tempering shifts and masks the raw word to improve the distribution of its bits.
			y ^= y >> 11;
			y ^= (y << 7) & 0x9d2c5680;
			y ^= (y << 15) & 0xefc60000;
			y ^= y >> 18;
			return y;
		}
		/// <summary>
		/// 31ビットの一様乱数を計算します。
		/// </summary>
		public uint Int31()
		{
			return this.Int32() >> 1;
		}
		#endregion 生成乱数

		#region 実数乱数
		/// <summary>
		/// 範囲[0,1]で実数の一様乱数を計算します。
		/// </summary>
		public double Real1()
		{
			uint y = this.Int32();
			// Dividing by 2^32-1 makes 1 reachable, Real2 divides by 2^32 to exclude 1, and Real3
			// adds 0.5 to exclude both ends.
			return y / 4294967295.0;
		}
		/// <summary>
		/// 範囲[0,1)で実数の一様乱数を計算します。
		/// </summary>
		public double Real2()
		{
			uint y = this.Int32();
			return y / 4294967296.0;
		}
		/// <summary>
		/// 範囲(0,1)で実数の一様乱数を計算します。
		/// </summary>
		public double Real3()
		{
			uint y = this.Int32();
			return (y + 0.5) / 4294967296.0;
		}
		/// <summary>
		/// 範囲[0,1)で53ビット実数の一様乱数を計算します。
		/// </summary>
		public double Res53()
		{
			// Combines 27 and 26 bits as a*2^26+b, then divides by 2^53 to give a 53-bit fraction.
			uint a = (this.Int32() >> 5);
			uint b = (this.Int32() >> 6);
			return(a * 67108864.0 + b)*(1.0/9007199254740992.0);
		}
		#endregion 実数乱数

		#region Mersenne Twister法固定値
		// N = 624倍長
		private	const int MT_N = 624;
		#endregion Mersenne Twister法固定値
	}
	#endregion Random
}
