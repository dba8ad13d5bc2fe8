/*
 * Data holder for one owner's name, e-mail, address, phone, company and an identifier; ToString
 * returns the name, which is the text PopupForm shows for the owner in its menu.
 */
namespace EasySetOwner
{
	public class OwnerBean
	{
		private string name;
		private string email;
		private string address;
		private string phone;
		private string company;
		private string uid;
		
		/// <summary>
		/// Leaves Uid null; only the property sets it.
		/// </summary>
		public OwnerBean(string name, string email, string address, string phone, 
			string company)
		{
			this.name = name;
			this.email = email;
			this.address = address;
			this.phone = phone;
			this.company = company;
		}
	
		public OwnerBean(){}

		public override string ToString()
		{
			return name;
		}
		
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		public string Email
		{
			get{return email;}
			set{email = value;}
		}

		public string Address
		{
			get{return address;}
			set{address = value;}
		}

		public string Phone
		{
			get{return phone;}
			set{phone = value;}
		}

		public string Company
		{
			get{return company;}
			set{company = value;}
		}
		
		public string Uid
		{
			get{return uid;}
			set{uid = value;}
		}
		
	}
}
