/*
 * Supplies a fixed table of named world cities, each with a position in degrees and a time-zone
 * offset in hours, and a search that picks the table entry closest to a given position. The table
 * is built the first time the static Cities property is read and then kept in a static field, so
 * every later read and every FindNearest call work on the same array instance. Each entry's
 * display name goes through Rhino's localization call while the table is built, and ToString hands
 * that name back for display. FindNearest reads Cities itself, so it needs no setup beforehand and
 * triggers the build on its first call if nothing has read the table yet. Apart from that lazy
 * build, the only shared state is the one static field, and there is no required order of calls.
 */
using System;
using Rhino;
using Rhino.UI;

namespace MIROZO.WinForms.RDK
{
	/// <summary>
	/// Each instance holds four values set by the constructor, and because the setters are
	/// protected, only this class or a subclass can change them afterwards. The class does no range
	/// checking, so it accepts any double for the coordinates and offset and any string, including
	/// null, for the name. Equality is not overridden, so comparing two cities with == or Equals
	/// matches only the same object, such as the same entry taken twice from the cached table, even
	/// when two separate instances hold identical values.
	/// </summary>
	public class CRhRdkCity
	{
		/// <summary>
		/// Backing store for Cities: null until the first read, then the cached table. Because it
		/// is protected and static, a subclass can assign its own array here, and if it does so
		/// before the first read, the getter returns that array unchanged and never builds the
		/// table below. Setting it back to null makes the next read rebuild the table from scratch,
		/// with every name localized again at that moment. Being static, it is shared by all
		/// instances and subclasses.
		/// </summary>
		protected static CRhRdkCity[] m_Cities;

		/// <summary>
		/// CRhRdkCity constructor
		/// </summary>
		/// <param name="longitude"></param>
		/// <param name="latitude"></param>
		/// <param name="timeZone"></param>
		/// <param name="name"></param>
		public CRhRdkCity(double longitude, double latitude, double timeZone, string name)
		{
			// Note the argument order: longitude comes before latitude, the reverse of
			// FindNearest, whose first parameter is latitude. Every table entry is written in this
			// longitude-first order, so for Kabul 69.1368 is stored as Longitude and 34.5309 as
			// Latitude. Swapping the two when adding an entry would put the city at a different
			// place on the globe and change which city FindNearest returns for nearby positions,
			// without any error being raised.
			Name = name;
			// Stored exactly as passed; in the table east is positive and west negative, e.g.
			// -0.1780 for London and 139.8092 for Tokyo, and nothing wraps or clamps the value
			// into a range.
			Longitude = longitude;
			// North is positive and south negative in the table, e.g. -33.8898 for Sydney and
			// 64.1353 for Reykjavik; no check keeps the value within -90 to 90.
			Latitude = latitude;
			// Hours from GMT as a decimal number, so fractional offsets are written directly, e.g.
			// 5.5 for Delhi and 5.75 for Kathmandu, which is 5 hours 45 minutes. Each value is one
			// fixed number per city; nothing in this class adjusts it for daylight saving or date.
			TimeZone = timeZone;
		}

		/// <summary>
		/// The geographic latitude, in degrees, of this city.
		/// </summary>
		public double Latitude { get; protected set; }

		/// <summary>
		/// The geographic longitude, in degrees, of this city.
		/// </summary>
		public double Longitude { get; protected set; }

		/// <summary>
		/// The time zone, GMT hours, of this city.
		/// </summary>
		public double TimeZone { get; protected set; }

		/// <summary>
		/// The city's name as a string.
		/// </summary>
		public string Name { get; protected set; }

		/// <summary>
		/// Get the name of this city.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Returns the stored name, which for table entries is the localized string captured
			// when the table was built, not one looked up again now. A city constructed with a
			// null name returns null here, so code that formats a city for display should allow
			// for that.
			return this.Name;
		}

		/// <summary>
		/// The Cities array is here so we won't recreate 
		/// the array every time we need it.
		/// </summary>
		public static CRhRdkCity[] Cities
		{
			// Lazy getter: the first read builds all 274 entries and stores them in m_Cities, and
			// every later read returns that same array. Callers therefore share one mutable array:
			// assigning an element, clearing it or sorting it in place changes what every other
			// caller and FindNearest see from then on. The entry objects themselves cannot be
			// altered from outside, since their setters are protected, so only the array slots are
			// exposed to change.
			get
			{
				// Fast path once the table exists or a subclass has supplied one. This null test
				// is the only condition that decides whether to build, so after the first read the
				// entries and their localized names stay exactly as they were then, even if the
				// user interface language changes later.
				if (m_Cities != null)
					return m_Cities;

				// Entries sit in a fixed order grouped by country, and each localization call
				// passes the English name together with that entry's 1-based position twice,
				// running from 1 for Kabul to 274 for Nuku'alofa. Inserting an entry in the middle
				// would leave every later pair of numbers no longer matching its position. Because
				// FindNearest keeps the first of equally close cities, this order also decides
				// ties. The table is built into a local first, so the shared field is touched only
				// once the whole array exists.
				CRhRdkCity[] a = new CRhRdkCity[]
				{
					new CRhRdkCity(69.1368, 34.5309, 4.5, Localization.LocalizeString("Kabul, Afghanistan", 1, 1)),
					new CRhRdkCity(19.8318, 41.3317, 1.0, Localization.LocalizeString("Tirane, Albania", 2, 2)),
					new CRhRdkCity(3.0319, 36.7658, 1.0, Localization.LocalizeString("Alger, Algeria", 3, 3)),
					new CRhRdkCity(13.2026, -8.8759, 1.0, Localization.LocalizeString("Luanda, Angola", 4, 4)),
					new CRhRdkCity(-58.4096, -34.6654, -3.0, Localization.LocalizeString("Buenos Aires, Argentina", 5, 5)),
					new CRhRdkCity(44.5327, 40.2080, 3.0, Localization.LocalizeString("Yerevan, Armenia", 6, 6)),
					new CRhRdkCity(138.6130, -34.9185, 9.5, Localization.LocalizeString("Adelaide, Australia", 7, 7)),
					new CRhRdkCity(149.0416, -35.3499, 10.0, Localization.LocalizeString("Canberra, Australia", 8, 8)),
					new CRhRdkCity(145.0751, -37.8530, 10.0, Localization.LocalizeString("Melbourne, Australia", 9, 9)),
					new CRhRdkCity(115.7980, -32.0119, 8.0, Localization.LocalizeString("Perth, Australia", 10, 10)),
					new CRhRdkCity(151.0282, -33.8898, 10.0, Localization.LocalizeString("Sydney, Australia", 11, 11)),
					new CRhRdkCity(16.3210, 48.2021, 1.0, Localization.LocalizeString("Vienna (Wien), Austria", 12, 12)),
					new CRhRdkCity(49.8162, 40.3243, 4.0, Localization.LocalizeString("Baku, Azerbaijan", 13, 13)),
					new CRhRdkCity(90.4071, 23.7099, 6.0, Localization.LocalizeString("Dhaka, Bangladesh", 14, 14)),
					new CRhRdkCity(4.3676, 50.8371, 1.0, Localization.LocalizeString("Brussels (Bruxelles), Belgium", 15, 15)),
					new CRhRdkCity(-88.4800, 17.1300, -6.0, Localization.LocalizeString("Belmopan, Belize", 16, 16)),
					new CRhRdkCity(2.6325, 6.4784, 1.0, Localization.LocalizeString("Porto Novo, Benin", 17, 17)),
					new CRhRdkCity(89.6673, 27.4426, 6.0, Localization.LocalizeString("Thimphu, Bhutan", 18, 18)),
					new CRhRdkCity(-68.1463, -16.4990, -4.0, Localization.LocalizeString("La Paz, Bolivia", 19, 19)),
					new CRhRdkCity(25.7948, -24.6614, 2.0, Localization.LocalizeString("Gaborone, Botswana", 20, 20)),
					new CRhRdkCity(-47.8978, -15.7921, -3.0, Localization.LocalizeString("Brasilia, Brazil", 21, 21)),
					new CRhRdkCity(-43.4552, -22.7216, -3.0, Localization.LocalizeString("Rio de Janeiro, Brazil", 22, 22)),
					new CRhRdkCity(23.3319, 42.7073, 2.0, Localization.LocalizeString("Sofiya, Bulgaria", 23, 23)),
					new CRhRdkCity(-2.0430, 12.4874, 0.0, Localization.LocalizeString("Ouagadougou, Burkina Faso", 24, 24)),
					new CRhRdkCity(96.1249, 16.8722, 6.5, Localization.LocalizeString("Rangoon, Burma (Myanmar)", 25, 25)),
					new CRhRdkCity(27.5756, 53.8999, 3.0, Localization.LocalizeString("Minsk, Belarus (Byelarus)", 26, 26)),
					new CRhRdkCity(104.9132, 11.5647, 7.0, Localization.LocalizeString("Phnom Penh, Cambodia", 27, 27)),
					new CRhRdkCity(11.5136, 3.8651, 1.0, Localization.LocalizeString("Yaounde, Cameroon", 28, 28)),
					new CRhRdkCity(-113.2800, 53.3300, -7.0, Localization.LocalizeString("Edmonton, Canada", 29, 29)),
					new CRhRdkCity(-75.6508, 45.3742, -5.0, Localization.LocalizeString("Ottawa, Canada", 30, 30)),
					new CRhRdkCity(-79.4126, 43.7208, -5.0, Localization.LocalizeString("Toronto, Canada", 31, 31)),
					new CRhRdkCity(-123.0700, 49.1600, -8.0, Localization.LocalizeString("Vancouver, Canada", 32, 32)),
					new CRhRdkCity(-97.1244, 49.9212, -6.0, Localization.LocalizeString("Winnipeg, Canada", 33, 33)),
					new CRhRdkCity(18.5623, 4.3659, 1.0, Localization.LocalizeString("Bangui, Central African Republic", 34, 34)),
					new CRhRdkCity(15.0506, 12.1041, 1.0, Localization.LocalizeString("N'Djamena, Chad", 35, 35)),
					new CRhRdkCity(-70.6475, -33.4750, -4.0, Localization.LocalizeString("Santiago, Chile", 36, 36)),
					new CRhRdkCity(116.3880, 39.9062, 8.0, Localization.LocalizeString("Beijing, China", 37, 37)),
					new CRhRdkCity(125.3127, 43.8813, 8.0, Localization.LocalizeString("Changchung, China", 38, 38)),
					new CRhRdkCity(113.2936, 23.0962, 8.0, Localization.LocalizeString("Guangzhou, China", 39, 39)),
					new CRhRdkCity(121.4727, 31.2479, 8.0, Localization.LocalizeString("Shanghai, China", 40, 40)),
					new CRhRdkCity(114.2792, 30.5725, 8.0, Localization.LocalizeString("Wuhan, China", 41, 41)),
					new CRhRdkCity(-74.0805, 4.6302, -5.0, Localization.LocalizeString("Bogota, Colombia", 42, 42)),
					new CRhRdkCity(15.2852, -4.2852, 1.0, Localization.LocalizeString("Brazzaville, Congo", 43, 43)),
					new CRhRdkCity(-84.0786, 9.9305, -6.0, Localization.LocalizeString("San Jose, Costa Rica", 44, 44)),
					new CRhRdkCity(-82.3886, 23.1168, -5.0, Localization.LocalizeString("Havana (La Habana), Cuba", 45, 45)),
					new CRhRdkCity(14.4565, 50.1059, 1.0, Localization.LocalizeString("Prague (Praha), Czech Republic", 46, 46)),
					new CRhRdkCity(12.5234, 55.7040, 1.0, Localization.LocalizeString("Kobenhavn, Denmark", 47, 47)),
					new CRhRdkCity(-69.8952, 18.5039, -5.0, Localization.LocalizeString("Santo Domingo, Dominican Republic", 48, 48)),
					new CRhRdkCity(-78.5243, -0.2295, -5.0, Localization.LocalizeString("Quito, Ecuador", 49, 49)),
					new CRhRdkCity(31.2508, 30.0779, 2.0, Localization.LocalizeString("Cairo (El Qahira), Egypt", 50, 50)),
					new CRhRdkCity(-89.2002, 13.7014, -6.0, Localization.LocalizeString("San Salvador, El Salvador", 51, 51)),
					new CRhRdkCity(8.7736, 3.7374, 1.0, Localization.LocalizeString("Malabo, Equatorial Guinea", 52, 52)),
					new CRhRdkCity(24.7603, 59.4403, 2.0, Localization.LocalizeString("Tallinn, Estonia", 53, 53)),
					new CRhRdkCity(38.4281, 9.0365, 3.0, Localization.LocalizeString("Addis Ababa, Ethiopia", 54, 54)),
					new CRhRdkCity(24.9767, 60.1964, 2.0, Localization.LocalizeString("Helsinki, Finland", 55, 55)),
					new CRhRdkCity(2.4328, 48.8816, 1.0, Localization.LocalizeString("Paris, France", 56, 56)),
					new CRhRdkCity(-52.3303, 4.9346, -3.0, Localization.LocalizeString("Cayenne, French Guiana", 57, 57)),
					new CRhRdkCity(9.4536, 0.3908, 1.0, Localization.LocalizeString("Libreville, Gabon", 58, 58)),
					new CRhRdkCity(44.7831, 41.7218, 4.0, Localization.LocalizeString("Tbilisi, Georgia", 59, 59)),
					new CRhRdkCity(13.3276, 52.5163, 1.0, Localization.LocalizeString("Berlin, Germany", 60, 60)),
					new CRhRdkCity(11.5430, 48.1410, 1.0, Localization.LocalizeString("Munich (Munchen), Germany", 61, 61)),
					new CRhRdkCity(-0.2009, 5.5586, 0.0, Localization.LocalizeString("Accra, Ghana", 62, 62)),
					new CRhRdkCity(23.6529, 37.9440, 2.0, Localization.LocalizeString("Athens (Athinai), Greece", 63, 63)),
					new CRhRdkCity(-90.5249, 14.6180, -6.0, Localization.LocalizeString("Guatemala, Guatemala", 64, 64)),
					new CRhRdkCity(-13.6716, 9.5504, 0.0, Localization.LocalizeString("Conakry, Guinea", 65, 65)),
					new CRhRdkCity(-15.5982, 11.8640, -1.0, Localization.LocalizeString("Bissau, Guinea-Bissau", 66, 66)),
					new CRhRdkCity(-58.1548, 6.8046, -3.75, Localization.LocalizeString("Georgetown, Guyana", 67, 67)),
					new CRhRdkCity(-72.3431, 18.5266, -5.0, Localization.LocalizeString("Port-au-Prince, Haiti", 68, 68)),
					new CRhRdkCity(-87.2031, 14.0991, -6.0, Localization.LocalizeString("Tegucigalpa, Honduras", 69, 69)),
					new CRhRdkCity(114.1871, 22.3243, 8.0, Localization.LocalizeString("Kowloon, Hong Kong", 70, 70)),
					new CRhRdkCity(19.0943, 47.5146, 1.0, Localization.LocalizeString("Budapest, Hungary", 71, 71)),
					new CRhRdkCity(-21.8952, 64.1353, 0.0, Localization.LocalizeString("Reykjavik, Iceland", 72, 72)),
					new CRhRdkCity(72.8264, 19.0774, 5.5, Localization.LocalizeString("Mumbai (Bombay), India", 73, 73)),
					new CRhRdkCity(88.3342, 22.5435, 5.5, Localization.LocalizeString("Calcutta, India", 74, 74)),
					new CRhRdkCity(77.2244, 28.5265, 5.5, Localization.LocalizeString("Delhi, India", 75, 75)),
					new CRhRdkCity(80.2478, 13.0615, 5.5, Localization.LocalizeString("Madras, India", 76, 76)),
					new CRhRdkCity(106.8291, -6.1829, 7.0, Localization.LocalizeString("Jakarta, Indonesia", 77, 77)),
					new CRhRdkCity(51.4477, 35.7745, 3.5, Localization.LocalizeString("Tehran, Iran", 78, 78)),
					new CRhRdkCity(44.3978, 33.3340, 3.0, Localization.LocalizeString("Baghdad, Iraq", 79, 79)),
					new CRhRdkCity(-6.2573, 53.3416, 0.0, Localization.LocalizeString("Dublin, Ireland", 80, 80)),
					new CRhRdkCity(35.2252, 31.7738, 2.0, Localization.LocalizeString("Jerusalem, Israe", 81, 81)),
					new CRhRdkCity(34.7697, 32.0452, 2.0, Localization.LocalizeString("Tel Aviv-Yafo, Israel", 82, 82)),
					new CRhRdkCity(11.2078, 43.7816, 1.0, Localization.LocalizeString("Florence (Firenze), Italy", 83, 83)),
					new CRhRdkCity(12.4906, 41.8955, 1.0, Localization.LocalizeString("Rome (Roma), Italy", 84, 84)),
					new CRhRdkCity(12.3707, 45.4248, 1.0, Localization.LocalizeString("Venice (Venezia), Italy", 85, 85)),
					new CRhRdkCity(-4.0219, 5.3249, 0.0, Localization.LocalizeString("Abidjan, Ivory Coast", 86, 86)),
					new CRhRdkCity(-76.7973, 18.0157, -5.0, Localization.LocalizeString("Kingston, Jamaica", 87, 87)),
					new CRhRdkCity(135.1818, 34.6638, 9.0, Localization.LocalizeString("Kobe, Japan", 88, 88)),
					new CRhRdkCity(135.5191, 34.6355, 9.0, Localization.LocalizeString("Osaka, Japan", 89, 89)),
					new CRhRdkCity(139.8092, 35.6831, 9.0, Localization.LocalizeString("Tokyo, Japan", 90, 90)),
					new CRhRdkCity(35.9329, 31.9494, 2.0, Localization.LocalizeString("Amman, Jordan", 91, 91)),
					new CRhRdkCity(76.9126, 43.2551, 6.0, Localization.LocalizeString("Alma Ata, Kazakhstan", 92, 92)),
					new CRhRdkCity(36.4900, -1.1700, 3.0, Localization.LocalizeString("Nairobi, Kenya", 93, 93)),
					new CRhRdkCity(125.7575, 39.0285, 9.0, Localization.LocalizeString("Pyongyang, Democratic People's Republic of Korea", 94, 94)),
					new CRhRdkCity(129.0547, 35.1579, 9.0, Localization.LocalizeString("Pusan, Republic of Korea", 95, 95)),
					new CRhRdkCity(126.9352, 37.5424, 9.0, Localization.LocalizeString("Seoul, Republic of Korea", 96, 96)),
					new CRhRdkCity(47.9994, 29.3507, 3.0, Localization.LocalizeString("Al Kuwayt, Kuwait", 97, 97)),
					new CRhRdkCity(74.4600, 42.5300, 6.0, Localization.LocalizeString("Frunze, Kyrgyzstan", 98, 98)),
					new CRhRdkCity(102.6058, 17.9583, 7.0, Localization.LocalizeString("Vientiane, Laos", 99, 99)),
					new CRhRdkCity(24.0661, 56.8892, 3.0, Localization.LocalizeString("Riga, Latvia", 100, 100)),
					new CRhRdkCity(35.5588, 33.8769, 2.0, Localization.LocalizeString("Beirut (Bayrut), Lebanon", 101, 101)),
					new CRhRdkCity(-10.7637, 6.4806, 0.0, Localization.LocalizeString("Monrovia, Liberia", 102, 102)),
					new CRhRdkCity(13.1800, 32.8711, 1.0, Localization.LocalizeString("Tripoli (Tarabulus), Libya", 103, 103)),
					new CRhRdkCity(25.2760, 54.6886, 3.0, Localization.LocalizeString("Vilnius, Lithuania", 104, 104)),
					new CRhRdkCity(47.3100, -18.5500, 3.0, Localization.LocalizeString("Antananarivo, Madagascar", 105, 105)),
					new CRhRdkCity(33.6037, -13.9232, 2.0, Localization.LocalizeString("Lilongwe, Malawi", 106, 106)),
					new CRhRdkCity(101.7077, 3.1502, 8.0, Localization.LocalizeString("Kuala Lumpur, Malaysia", 107, 107)),
					new CRhRdkCity(-7.9865, 12.6530, 0.0, Localization.LocalizeString("Bamako, Mali", 108, 108)),
					new CRhRdkCity(-15.9442, 18.0771, 0.0, Localization.LocalizeString("Nouakchott, Mauritania", 109, 109)),
					new CRhRdkCity(-99.1276, 19.4271, -6.0, Localization.LocalizeString("Mexico City, Mexico", 110, 110)),
					new CRhRdkCity(28.5000, 47.0000, 3.0, Localization.LocalizeString("Kishinev, Moldova", 111, 111)),
					new CRhRdkCity(106.9124, 47.9286, 8.0, Localization.LocalizeString("Ulaanbaatar, Mongolia", 112, 112)),
					new CRhRdkCity(-6.8327, 34.0151, 0.0, Localization.LocalizeString("Rabat, Morocco", 113, 113)),
					new CRhRdkCity(32.5737, -25.9622, 2.0, Localization.LocalizeString("Maputo, Mozambique", 114, 114)),
					new CRhRdkCity(16.7901, -22.1801, 2.0, Localization.LocalizeString("Windhoek, Namibia", 115, 115)),
					new CRhRdkCity(85.3130, 27.7120, 5.75, Localization.LocalizeString("Kathmandu, Nepal", 116, 116)),
					new CRhRdkCity(4.8948, 52.3730, 1.0, Localization.LocalizeString("Amsterdam, Netherlands", 117, 117)),
					new CRhRdkCity(4.2815, 52.0761, 1.0, Localization.LocalizeString("The Hague ('s-Gravenhage), Netherlands", 118, 118)),
					new CRhRdkCity(172.6837, -43.5489, 12.0, Localization.LocalizeString("Christchurch, New Zealand", 119, 119)),
					new CRhRdkCity(174.7372, -41.3030, 12.0, Localization.LocalizeString("Wellington, New Zealand", 120, 120)),
					new CRhRdkCity(174.7500, -36.8000, 12.0, Localization.LocalizeString("Auckland, New Zealand", 121, 121)),
					new CRhRdkCity(-86.2730, 12.1515, -6.0, Localization.LocalizeString("Managua, Nicaragua", 122, 122)),
					new CRhRdkCity(2.0835, 13.6045, 1.0, Localization.LocalizeString("Niamey, Niger", 123, 123)),
					new CRhRdkCity(3.4235, 6.4392, 1.0, Localization.LocalizeString("Lagos, Nigeria", 124, 124)),
					new CRhRdkCity(10.7123, 59.9379, 1.0, Localization.LocalizeString("Oslo, Norway", 125, 125)),
					new CRhRdkCity(58.5881, 23.6065, 4.0, Localization.LocalizeString("Masqat, Oman", 126, 126)),
					new CRhRdkCity(73.0606, 33.7182, 5.0, Localization.LocalizeString("Islamabad, Pakistan", 127, 127)),
					new CRhRdkCity(67.0281, 24.8934, 5.0, Localization.LocalizeString("Karachi, Pakistan", 128, 128)),
					new CRhRdkCity(-79.5172, 9.0029, -5.0, Localization.LocalizeString("Panama, Panama", 129, 129)),
					new CRhRdkCity(147.5326, -9.6739, 10.0, Localization.LocalizeString("Port Moresby, Papua New Guinea", 130, 130)),
					new CRhRdkCity(-57.6220, -25.3051, -4.0, Localization.LocalizeString("Asuncion, Paraguay", 131, 131)),
					new CRhRdkCity(-77.0454, -12.0824, -5.0, Localization.LocalizeString("Lima, Peru", 132, 132)),
					new CRhRdkCity(121.0059, 14.6096, 8.0, Localization.LocalizeString("Manila, Philippines", 133, 133)),
					new CRhRdkCity(21.0119, 52.2450, 1.0, Localization.LocalizeString("Warsaw (Warszawa), Poland", 134, 134)),
					new CRhRdkCity(-9.1228, 38.7559, 0.0, Localization.LocalizeString("Lisbon (Lisboa), Portugal", 135, 135)),
					new CRhRdkCity(-66.0818, 18.4006, -4.0, Localization.LocalizeString("San Juan, Puerto Rico", 136, 136)),
					new CRhRdkCity(51.4972, 25.2036, 3.0, Localization.LocalizeString("Doha (Ad Dawhah), Qatar", 137, 137)),
					new CRhRdkCity(26.1230, 44.4305, 2.0, Localization.LocalizeString("Bucharest (Bucuresti), Romania", 138, 138)),
					new CRhRdkCity(40.6462, 64.5207, 4.0, Localization.LocalizeString("Arkhangelsk, Russia", 139, 139)),
					new CRhRdkCity(104.2478, 52.3174, 8.0, Localization.LocalizeString("Irkutsk, Russia", 140, 140)),
					new CRhRdkCity(49.1455, 55.7330, 4.0, Localization.LocalizeString("Kazan, Russia", 141, 141)),
					new CRhRdkCity(135.1266, 48.4322, 10.0, Localization.LocalizeString("Khabarovsk, Russia", 142, 142)),
					new CRhRdkCity(150.7800, 59.5710, 11.0, Localization.LocalizeString("Magadan, Russia", 143, 143)),
					new CRhRdkCity(37.9383, 55.7642, 3.0, Localization.LocalizeString("Moscow (Moskva), Russia", 144, 144)),
					new CRhRdkCity(33.0860, 68.9636, 3.0, Localization.LocalizeString("Murmansk, Russia", 145, 145)),
					new CRhRdkCity(43.9407, 56.2897, 4.0, Localization.LocalizeString("Nizhniy Novgorod, Russia", 146, 146)),
					new CRhRdkCity(82.9429, 55.0321, 7.0, Localization.LocalizeString("Novosibirsk, Russia", 147, 147)),
					new CRhRdkCity(73.2503, 55.0633, 6.0, Localization.LocalizeString("Omsk, Russia", 148, 148)),
					new CRhRdkCity(56.2325, 58.0002, 5.0, Localization.LocalizeString("Perm, Russia", 149, 149)),
					new CRhRdkCity(39.6880, 47.2321, 4.0, Localization.LocalizeString("Rostov, Russia", 150, 150)),
					new CRhRdkCity(30.4533, 59.9519, 3.0, Localization.LocalizeString("Saint Petersburg, Russia", 151, 151)),
					new CRhRdkCity(131.8864, 43.1255, 10.0, Localization.LocalizeString("Vladivostok, Russia", 152, 152)),
					new CRhRdkCity(46.4621, 24.3940, 3.0, Localization.LocalizeString("Ar Riyad, Saudi Arabia", 153, 153)),
					new CRhRdkCity(39.8148, 21.4274, 3.0, Localization.LocalizeString("Mecca (Makkah), Saudi Arabia", 154, 154)),
					new CRhRdkCity(-17.4519, 14.6867, 0.0, Localization.LocalizeString("Dakar, Senegal", 155, 155)),
					new CRhRdkCity(-13.2391, 8.4861, 0.0, Localization.LocalizeString("Freetown, Sierra Leone", 156, 156)),
					new CRhRdkCity(103.8249, 1.2988, 8.0, Localization.LocalizeString("Singapore, Singapore", 157, 157)),
					new CRhRdkCity(45.3441, 2.0412, 3.0, Localization.LocalizeString("Muqdisho, Somalia", 158, 158)),
					new CRhRdkCity(28.0043, -26.1790, 2.0, Localization.LocalizeString("Johannesburg, South Africa", 159, 159)),
					new CRhRdkCity(28.2184, -25.7314, 2.0, Localization.LocalizeString("Pretoria, South Africa", 160, 160)),
					new CRhRdkCity(-3.6910, 40.4422, 1.0, Localization.LocalizeString("Madrid, Spain", 161, 161)),
					new CRhRdkCity(79.8484, 6.9275, 5.5, Localization.LocalizeString("Colombo, Sri Lanka", 162, 162)),
					new CRhRdkCity(32.3199, 15.3378, 2.0, Localization.LocalizeString("Khartoum (El Khartum), Sudan", 163, 163)),
					new CRhRdkCity(-55.1703, 5.8260, -3.83, Localization.LocalizeString("Paramaribo, Suriname", 164, 164)),
					new CRhRdkCity(17.8068, 59.2811, 1.0, Localization.LocalizeString("Stockholm, Sweden", 165, 165)),
					new CRhRdkCity(7.4457, 46.9482, 1.0, Localization.LocalizeString("Bern, Switzerland", 166, 166)),
					new CRhRdkCity(36.3135, 33.5193, 2.0, Localization.LocalizeString("Damascus (Dimashq), Syria", 167, 167)),
					new CRhRdkCity(121.5067, 25.0351, 8.0, Localization.LocalizeString("Taipei (Taibei), Taiwan", 168, 168)),
					new CRhRdkCity(68.5100, 38.3800, 6.0, Localization.LocalizeString("Dushanbe, Tajikistan", 169, 169)),
					new CRhRdkCity(39.2534, -6.8174, 3.0, Localization.LocalizeString("Dar es Salaam, Tanzania, United Republic", 170, 170)),
					new CRhRdkCity(100.5527, 13.7456, 7.0, Localization.LocalizeString("Bangkok, Thailand", 171, 171)),
					new CRhRdkCity(98.4000, 7.883333, 7.0, Localization.LocalizeString("Phuket, Thailand", 172, 172)),
					new CRhRdkCity(1.2278, 6.1266, 1.0, Localization.LocalizeString("Lome, Togo", 173, 173)),
					new CRhRdkCity(10.1660, 36.8188, 1.0, Localization.LocalizeString("Tunis, Tunisia", 174, 174)),
					new CRhRdkCity(32.8533, 39.9293, 3.0, Localization.LocalizeString("Ankara, Turkey", 175, 175)),
					new CRhRdkCity(29.0061, 41.0660, 3.0, Localization.LocalizeString("Istanbul, Turkey", 176, 176)),
					new CRhRdkCity(58.3901, 37.9504, 5.0, Localization.LocalizeString("Ashkhabad, Turkmenistan", 177, 177)),
					new CRhRdkCity(32.8917, 0.3268, 3.0, Localization.LocalizeString("Kampala, Uganda", 178, 178)),
					new CRhRdkCity(30.5021, 50.4482, 3.0, Localization.LocalizeString("Kiyev, Ukraine", 179, 179)),
					new CRhRdkCity(54.3705, 24.4764, 4.0, Localization.LocalizeString("Abu Zaby, United Arab Emirates", 180, 180)),
					new CRhRdkCity(-3.2499, 55.9242, 0.0, Localization.LocalizeString("Edinburgh, United Kingdom", 181, 181)),
					new CRhRdkCity(-0.1780, 51.4879, 0.0, Localization.LocalizeString("London, United Kingdom", 182, 182)),
					new CRhRdkCity(-56.0675, -34.8941, -3.0, Localization.LocalizeString("Montevideo, Uruguay", 183, 183)),
					new CRhRdkCity(-73.7567, 42.6525, -5.0, Localization.LocalizeString("Albany, NY, USA", 184, 184)),
					new CRhRdkCity(-106.6500, 35.0833, -7.0, Localization.LocalizeString("Albuquerque, NM, USA", 185, 185)),
					new CRhRdkCity(-149.8330, 61.1670, -9.0, Localization.LocalizeString("Anchorage, AK, USA", 186, 186)),
					new CRhRdkCity(-76.4925, 38.9783, -5.0, Localization.LocalizeString("Annapolis, MD, USA", 187, 187)),
					new CRhRdkCity(-84.3881, 33.7489, -5.0, Localization.LocalizeString("Atlanta, GA, USA", 188, 188)),
					new CRhRdkCity(-69.7800, 44.3106, -5.0, Localization.LocalizeString("Augusta, ME, USA", 189, 189)),
					new CRhRdkCity(-97.7428, 30.2669, -6.0, Localization.LocalizeString("Austin, TX, USA", 190, 190)),
					new CRhRdkCity(-76.6125, 39.2903, -5.0, Localization.LocalizeString("Baltimore, MD, USA", 191, 191)),
					new CRhRdkCity(-91.1544, 30.4506, -6.0, Localization.LocalizeString("Baton Rouge, LA, USA", 192, 192)),
					new CRhRdkCity(-100.7783, 46.8067, -6.0, Localization.LocalizeString("Bismarck, ND, USA", 193, 193)),
					new CRhRdkCity(-116.2025, 43.6136, -7.0, Localization.LocalizeString("Boise, ID, USA", 194, 194)),
					new CRhRdkCity(-71.0603, 42.3583, -5.0, Localization.LocalizeString("Boston, MA, USA", 195, 195)),
					new CRhRdkCity(-119.7664, 39.1639, -7.0, Localization.LocalizeString("Carson City, NV, USA", 196, 196)),
					new CRhRdkCity(-81.6317, 38.3483, -5.0, Localization.LocalizeString("Charleston, WV, USA", 197, 197)),
					new CRhRdkCity(-104.8167, 41.1333, -7.0, Localization.LocalizeString("Cheyenne, WY, USA", 198, 198)),
					new CRhRdkCity(-87.6500, 41.8500, -6.0, Localization.LocalizeString("Chicago, IL, USA", 199, 199)),
					new CRhRdkCity(-81.6956, 41.4994, -5.0, Localization.LocalizeString("Cleveland, OH, USA", 200, 200)),
					new CRhRdkCity(-81.0350, 34.0006, -5.0, Localization.LocalizeString("Columbia, SC, USA", 201, 201)),
					new CRhRdkCity(-82.9989, 39.9611, -5.0, Localization.LocalizeString("Columbus, OH, USA", 202, 202)),
					new CRhRdkCity(-71.5381, 43.2081, -5.0, Localization.LocalizeString("Concord, NH, USA", 203, 203)),
					new CRhRdkCity(-96.8000, 32.7833, -6.0, Localization.LocalizeString("Dallas, TX, USA", 204, 204)),
					new CRhRdkCity(-104.9842, 39.7392, -7.0, Localization.LocalizeString("Denver, CO, USA", 205, 205)),
					new CRhRdkCity(-93.6089, 41.6006, -6.0, Localization.LocalizeString("Des Moines, IA, USA", 206, 206)),
					new CRhRdkCity(-83.0458, 42.3314, -5.0, Localization.LocalizeString("Detroit, MI, USA", 207, 207)),
					new CRhRdkCity(-75.5247, 39.1581, -5.0, Localization.LocalizeString("Dover, DE, USA", 208, 208)),
					new CRhRdkCity(-147.8333, 64.8333, -9.0, Localization.LocalizeString("Fairbanks, AK, USA", 209, 209)),
					new CRhRdkCity(-84.8733, 38.2008, -5.0, Localization.LocalizeString("Frankfort, KY, USA", 210, 210)),
					new CRhRdkCity(-76.8847, 40.2736, -5.0, Localization.LocalizeString("Harrisburg, PA, USA", 211, 211)),
					new CRhRdkCity(-72.6856, 41.7636, -5.0, Localization.LocalizeString("Hartford, CT, USA", 212, 212)),
					new CRhRdkCity(-112.0353, 46.5928, -7.0, Localization.LocalizeString("Helena, MT, USA", 213, 213)),
					new CRhRdkCity(-157.8670, 21.3800, -10.0, Localization.LocalizeString("Honolulu, HI, USA", 214, 214)),
					new CRhRdkCity(-95.3631, 29.7631, -6.0, Localization.LocalizeString("Houston, TX, USA", 215, 215)),
					new CRhRdkCity(-86.1581, 39.7683, -5.0, Localization.LocalizeString("Indianapolis, IN, USA", 216, 216)),
					new CRhRdkCity(-90.1847, 32.2986, -6.0, Localization.LocalizeString("Jackson, MS, USA", 217, 217)),
					new CRhRdkCity(-92.1733, 38.5767, -6.0, Localization.LocalizeString("Jefferson City, MO, USA", 218, 218)),
					new CRhRdkCity(-134.3330, 58.3330, -9.0, Localization.LocalizeString("Juneau, AK, USA", 219, 219)),
					new CRhRdkCity(-94.5783, 39.0997, -6.0, Localization.LocalizeString("Kansas City, MO, USA", 220, 220)),
					new CRhRdkCity(-84.5556, 42.7325, -5.0, Localization.LocalizeString("Lansing, MI, USA", 221, 221)),
					new CRhRdkCity(-115.1364, 36.1750, -7.0, Localization.LocalizeString("Las Vegas, NV, USA", 222, 222)),
					new CRhRdkCity(-96.6667, 40.8000, -6.0, Localization.LocalizeString("Lincoln, NB, USA", 223, 223)),
					new CRhRdkCity(-92.2894, 34.7464, -6.0, Localization.LocalizeString("Little Rock, AR, USA", 224, 224)),
					new CRhRdkCity(-118.2428, 34.0522, -8.0, Localization.LocalizeString("Los Angeles, CA, USA", 225, 225)),
					new CRhRdkCity(-85.7594, 38.2542, -5.0, Localization.LocalizeString("Louisville, KY, USA", 226, 226)),
					new CRhRdkCity(-89.4011, 43.0731, -6.0, Localization.LocalizeString("Madison, WI, USA", 227, 227)),
					new CRhRdkCity(-80.1939, 25.7739, -5.0, Localization.LocalizeString("Miami, FL, USA", 228, 228)),
					new CRhRdkCity(-87.9064, 43.0389, -6.0, Localization.LocalizeString("Milwaukee, WI, USA", 229, 229)),
					new CRhRdkCity(-93.2636, 44.9800, -6.0, Localization.LocalizeString("Minneapolis, MN, USA", 230, 230)),
					new CRhRdkCity(-86.3000, 32.3667, -6.0, Localization.LocalizeString("Montgomery, AL, USA", 231, 231)),
					new CRhRdkCity(-72.5758, 44.2600, -5.0, Localization.LocalizeString("Montpelier, VT, USA", 232, 232)),
					new CRhRdkCity(-86.7844, 36.1658, -6.0, Localization.LocalizeString("Nashville, TN, USA", 233, 233)),
					new CRhRdkCity(-90.0750, 29.9544, -6.0, Localization.LocalizeString("New Orleans, LA, USA", 234, 234)),
					new CRhRdkCity(-74.0064, 40.7142, -5.0, Localization.LocalizeString("New York, NY, USA", 235, 235)),
					new CRhRdkCity(-74.1728, 40.7356, -5.0, Localization.LocalizeString("Newark, NJ, USA", 236, 236)),
					new CRhRdkCity(-97.5161, 35.4675, -6.0, Localization.LocalizeString("Oklahoma City, OK, USA", 237, 237)),
					new CRhRdkCity(-122.8994, 47.0381, -8.0, Localization.LocalizeString("Olympia, WA, USA", 238, 238)),
					new CRhRdkCity(-95.9375, 41.2586, -6.0, Localization.LocalizeString("Omaha, NB, USA", 239, 239)),
					new CRhRdkCity(-75.1642, 39.9522, -5.0, Localization.LocalizeString("Philadelphia, PA, USA", 240, 240)),
					new CRhRdkCity(-112.0733, 33.4483, -7.0, Localization.LocalizeString("Phoenix, AZ, USA", 241, 241)),
					new CRhRdkCity(-100.3483, 44.3717, -6.0, Localization.LocalizeString("Pierre, SD, USA", 242, 242)),
					new CRhRdkCity(-79.9961, 40.4406, -5.0, Localization.LocalizeString("Pittsburgh, PA, USA", 243, 243)),
					new CRhRdkCity(-122.6750, 45.5236, -8.0, Localization.LocalizeString("Portland, OR, USA", 244, 244)),
					new CRhRdkCity(-71.4133, 41.8239, -5.0, Localization.LocalizeString("Providence, RI, USA", 245, 245)),
					new CRhRdkCity(-78.6389, 35.7719, -5.0, Localization.LocalizeString("Raleigh, NC, USA", 246, 246)),
					new CRhRdkCity(-77.4606, 37.5536, -5.0, Localization.LocalizeString("Richmond, VI, USA", 247, 247)),
					new CRhRdkCity(-121.4933, 38.5817, -8.0, Localization.LocalizeString("Sacramento, CA, USA", 248, 248)),
					new CRhRdkCity(-90.1978, 38.6272, -6.0, Localization.LocalizeString("Saint Louis, MO, USA", 249, 249)),
					new CRhRdkCity(-93.0931, 44.9444, -6.0, Localization.LocalizeString("Saint Paul, MN, USA", 250, 250)),
					new CRhRdkCity(-123.0339, 44.9431, -8.0, Localization.LocalizeString("Salem, OR, USA", 251, 251)),
					new CRhRdkCity(-111.8903, 40.7608, -7.0, Localization.LocalizeString("Salt Lake City, UT, USA", 252, 252)),
					new CRhRdkCity(-122.4183, 37.7750, -8.0, Localization.LocalizeString("San Francisco, CA, USA", 253, 253)),
					new CRhRdkCity(-105.9450, 35.6800, -7.0, Localization.LocalizeString("Santa Fe, NM, USA", 254, 254)),
					new CRhRdkCity(-122.3308, 47.6064, -8.0, Localization.LocalizeString("Seattle, WA, USA", 255, 255)),
					new CRhRdkCity(-89.6436, 39.8017, -6.0, Localization.LocalizeString("Springfield, IL, USA", 256, 256)),
					new CRhRdkCity(-84.2808, 30.4381, -5.0, Localization.LocalizeString("Tallahassee, FL, USA", 257, 257)),
					new CRhRdkCity(-95.6778, 39.0483, -6.0, Localization.LocalizeString("Topeka, KS, USA", 258, 258)),
					new CRhRdkCity(-74.7433, 40.2169, -5.0, Localization.LocalizeString("Trenton, NJ, USA", 259, 259)),
					new CRhRdkCity(-110.9258, 32.2217, -7.0, Localization.LocalizeString("Tucson, AZ, USA", 260, 260)),
					new CRhRdkCity(-95.9925, 36.1539, -6.0, Localization.LocalizeString("Tulsa, OK, USA", 261, 261)),
					new CRhRdkCity(-77.0000, 38.9167, -5.0, Localization.LocalizeString("Washington, DC, USA", 262, 262)),
					new CRhRdkCity(-97.3372, 37.6922, -6.0, Localization.LocalizeString("Wichita, KS, USA", 263, 263)),
					new CRhRdkCity(69.2690, 41.3052, 5.0, Localization.LocalizeString("Tashkent, Uzbekistan", 264, 264)),
					new CRhRdkCity(-66.8983, 10.4961, -4.0, Localization.LocalizeString("Caracas, Venezuela", 265, 265)),
					new CRhRdkCity(105.8199, 21.0320, 7.0, Localization.LocalizeString("Hanoi, Viet-Nam (Vietnam)", 266, 266)),
					new CRhRdkCity(106.6625, 10.7592, 7.0, Localization.LocalizeString("Ho Chi Minh City, Viet-Nam (Vietnam)", 267, 267)),
					new CRhRdkCity(44.2095, 15.3614, 3.0, Localization.LocalizeString("Sana', Yemen", 268, 268)),
					new CRhRdkCity(20.4126, 44.7997, 1.0, Localization.LocalizeString("Belgrade (Beograd), Serbia / Yugoslavia", 269, 269)),
					new CRhRdkCity(15.3002, -4.3253, 1.0, Localization.LocalizeString("Kinshasa, Zaire", 270, 270)),
					new CRhRdkCity(28.1700, -15.2500, 2.0, Localization.LocalizeString("Lusaka, Zambia", 271, 271)),
					new CRhRdkCity(31.0300, -17.5000, 1.0, Localization.LocalizeString("Harare, Zimbabwe", 272, 272)),
					new CRhRdkCity(162.2500, 11.5000, 12.0, Localization.LocalizeString("Eniwetok, Marshall Is.", 273, 273)),
					new CRhRdkCity(-175.2460, -21.1309, 13.0, Localization.LocalizeString("Nuku'alofa, Tonga", 274, 274))
				};


				// The field is assigned only after every entry has been constructed, so m_Cities
				// never holds a partly filled array; if a constructor or localization call throws
				// during the build, the field stays null and the next read starts the build again.
				m_Cities = a;
				// Returns the field rather than the local so the caller gets exactly the cached
				// instance that all later reads will also return.
				return m_Cities;
			}
		}

		/// <summary>
		/// Given latitude and longitude in degrees, return the
		/// nearest city.
		/// </summary>
		/// <param name="dLatitude"></param>
		/// <param name="dLongitude"></param>
		/// <returns></returns>
		public static CRhRdkCity FindNearest(double dLatitude, double dLongitude)
		{
			// The result starts as null and stays null only if no comparison below succeeds. That
			// happens when the table is empty, or when either argument is NaN or infinite, because
			// every computed distance is then NaN or infinity and fails the test against a finite
			// minimum. Callers should therefore be ready for a null return in those cases, even
			// though the built-in table always has entries.
			CRhRdkCity city = null;
			// Starting minimum far above any real result: for coordinates within normal ranges the
			// largest possible squared difference is 180 squared plus 360 squared, which is
			// 162000, so for finite input the first city examined always replaces this value.
			double dist_min = 1.0e20;
			// Reading Cities here builds the table if needed, so this method works without any
			// earlier setup, and each call scans every entry once in array order, with no index or
			// early exit.
			foreach (CRhRdkCity c in Cities)
			{
				// Both differences are plain subtractions in degrees, taken with the city value
				// first; the sign does not matter because each is squared below.
				double dlat = c.Latitude - dLatitude;
				// Longitude difference, computed the same way as the latitude one and weighted
				// equally with it in the sum below.
				double dlon = c.Longitude - dLongitude;
				// Squared straight-line distance in degree units; no square root is taken because
				// only the ordering between cities matters and squaring keeps that order. Example
				// for latitude 51.5 and longitude -0.1: London gives dlat = 51.4879 - 51.5 =
				// -0.0121 and dlon = -0.1780 + 0.1 = -0.0780, so dist = 0.00014641 + 0.006084,
				// about 0.00623, while Paris gives dlat about -2.6184 and dlon about 2.5328, so
				// dist is about 13.27, and London wins.
				double dist = dlon * dlon + dlat * dlat;
				// Strict comparison: a later city at exactly the same distance does not replace an
				// earlier one, so the first entry in array order wins any tie. Changing this to
				// greater-or-equal would make the last tied entry win instead, and a NaN distance
				// never passes either form.
				if (dist_min > dist)
				{
					// Keeping the best distance seen so far is what lets a single pass find the
					// minimum without sorting or storing every distance.
					dist_min = dist;
					// Only the reference is kept, so the method returns the very entry held in the
					// shared table rather than a copy, and comparing it with entries read from
					// Cities matches by reference.
					city = c;
				}
			}
			// Returns the closest entry, or null in the cases noted above. The distance itself is
			// not returned, so a caller cannot tell from the result how far the given position was
			// from the chosen city; a position in the open ocean still yields whichever entry has
			// the smallest degree difference.
			return city;
		}
	}
}
