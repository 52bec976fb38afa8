/*
 * Plain holder for contact details. The four-argument constructor sets the name, phone, email and
 * fixed phone, and leaves Fax, Address and Zip null.
 */
namespace Weldavia.Boss.BLL.Order
{
    public class Linker
    {
        public string Name { get; set; }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string FixPhone { get; set; }

        public string Fax { get; set; }

        public string Address { get; set; }

        public string Zip { get; set; }

        public Linker()
        {
        }

        public Linker(string name, string phone, string email, string fixPhone)
        {
            Name = name;
            Phone = phone;
            Email = email;
            FixPhone = fixPhone;
        }
    }
}
