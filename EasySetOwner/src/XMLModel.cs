/*
 * Keeps owner and program records in two XML files under the application path, with settings in a
 * third, and maps each record to a bean object through reflection. The single instance creates any
 * missing record file with an empty root and loads both into memory. updateXMLNode writes each
 * declared non-public instance field of a bean as a child element named after the field.
 * fillObjectFromXMLNode reads the elements back by name. Each add, delete or update saves the
 * changed document to disk and reloads it. Records are found by their uid element.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Reflection;

namespace EasySetOwner
{
    public class XMLModel
    {
        /// <summary>
        /// Created on the first getInstance call and reused after that.
        /// </summary>
        private static XMLModel instance;

        private XmlDocument xmlOwners, xmlPrograms;
        private readonly string ownersDataXMLFileName = Global.applicationPath + "\\owners.xml";
        private readonly string programsDataXMLFileName = Global.applicationPath + "\\programs.xml";
        private readonly string configXMLFileName = Global.applicationPath + "\\config.xml";
        /// <summary>
        /// Only non-public instance fields declared on the bean's own class become elements, so
        /// inherited and public fields are not stored. Renaming such a field renames its element,
        /// and values already in the files stop being read into it.
        /// </summary>
        private static BindingFlags fieldFlags = System.Reflection.BindingFlags.NonPublic |
                                        System.Reflection.BindingFlags.Instance |
                                        System.Reflection.BindingFlags.DeclaredOnly;

        /// <summary>
        /// This must match both the bean's uid field name and the element name that the lookups
        /// index on.
        /// </summary>
        private static readonly string uidField = "uid";


        /// <summary>
        /// The files are created before the reloads because XmlDocument.Load throws on a missing
        /// file. The config file is not created here, so loadConfig needs isConfigXMLExist to be
        /// true first.
        /// </summary>
        private XMLModel()
        {
            Logger.getInstance().add("Init XMLModel");
            if (!File.Exists(ownersDataXMLFileName))
            {
                createXMLFile(ownersDataXMLFileName);
            }
            if (!File.Exists(programsDataXMLFileName))
            {
                createXMLFile(programsDataXMLFileName);
            }
            reloadOwnersXML();
            reloadProgramsXML();
        }
        public static XMLModel getInstance()
        {
            if (instance == null)
            {
                instance = new XMLModel();
            }
            return instance;
        }

        /// <summary>
        /// RemoveAll clears the node's children and attributes, so the node is rebuilt from the
        /// object's current field values on every call.
        /// </summary>
        private static void updateXMLNode(XmlNode xmlNode, object o)
        {
            FieldInfo[] objFieldInfos = o.GetType().GetFields(fieldFlags);
            xmlNode.RemoveAll();
            object value;
            foreach (FieldInfo fieldInfo in objFieldInfos)
            {
                value = fieldInfo.GetValue(o);
                // Values are stored as their ToString text. A null or empty value writes no
                // element, so reading the record back leaves that field at its default.
                if (value != null && value.ToString().Length > 0)
                {
                    xmlNode.AppendChild(xmlNode.OwnerDocument.CreateElement(fieldInfo.Name)).InnerText = value.ToString();
                }
                else if (fieldInfo.Name.Equals(uidField))//Create uid
                {
                    xmlNode.AppendChild(xmlNode.OwnerDocument.CreateElement(uidField)).InnerText = Utils.generateRandomUID();
                }
            }
        }

        public void addUser(OwnerBean ownerBean)
        {
            Logger.getInstance().add("Add owner to XML. (owner name: " + ownerBean.Name + ")");
            // The new owner element goes under the root and is filled before the save.
            XmlNode node = xmlOwners.DocumentElement.AppendChild(xmlOwners.CreateElement("owner"));
            updateXMLNode(node, ownerBean);
            this.saveAndReloadOwnersXML();

        }
        public void deleteUser(OwnerBean ownerBean)
        {
            Logger.getInstance().add("Delete owner in XML. (name: " + ownerBean.Name + ")");
            XmlNodeList xmlOwnerNodeList = xmlOwners.DocumentElement.ChildNodes;
            // Only the first record with a matching uid is removed. The break also ends the loop
            // right after the list changes under the enumeration.
            foreach (XmlNode node in xmlOwnerNodeList)
            {
                // Each record is expected to have a uid element; node[uidField] is null for one
                // without it.
                if (node[uidField].InnerText.Equals(ownerBean.Uid))
                {
                    node.ParentNode.RemoveChild(node);
                    break;
                }
            }
            this.saveAndReloadOwnersXML();
        }
        public void updateUser(OwnerBean ownerBean)
        {
            Logger.getInstance().add("Update owner in XML. (name: " + ownerBean.Name + ")");
            XmlNodeList xmlOwnerNodeList = xmlOwners.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlOwnerNodeList)
            {
                // If no uid matches, nothing changes, but the file is still saved and reloaded.
                if (node[uidField].InnerText.Equals(ownerBean.Uid))
                {
                    updateXMLNode(node, ownerBean);
                    break;
                }
            }
            this.saveAndReloadOwnersXML();
        }
        public ArrayList getAllOwners()
        {
            ArrayList ownerList = new ArrayList();
            XmlNodeList xmlOwnerNodeList = xmlOwners.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlOwnerNodeList)
            {
                ownerList.Add(fillOwnerFromNode(node));
            }

            return ownerList;
        }
        public OwnerBean getOwnerByUid(string uid)
        {
            Logger.getInstance().add("Get owner by uid in XML. (uid: " + uid + ")");
            // Stays null when no record has the given uid.
            OwnerBean ownerBean = null;
            XmlNodeList xmlOwnerNodeList = xmlOwners.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlOwnerNodeList)
            {
                if (node[uidField].InnerText.Equals(uid))
                {
                    ownerBean = fillOwnerFromNode(node);
                    break;
                }
            }
            return ownerBean;

        }
        private static void fillObjectFromXMLNode(XmlNode xmlNode, object o)
        {
            XmlNodeList xmlOwnerNodeList = xmlNode.ChildNodes;
            foreach (XmlNode node in xmlOwnerNodeList)
            {
                // Get the field:
                FieldInfo fieldInfo = o.GetType().GetField(node.Name, fieldFlags);
                // Child elements with no matching field are skipped. SetValue passes the element
                // text as a string, so each mapped field must be string-typed or SetValue throws.
                if (fieldInfo != null)
                {
                    fieldInfo.SetValue(o, node.InnerText);
                }

            }
        }

        private static OwnerBean fillOwnerFromNode(XmlNode node)
        {

            OwnerBean ownerBean = new OwnerBean();
            fillObjectFromXMLNode(node, ownerBean);
            return ownerBean;


        }
        private static ProgramBean fillProgramFromNode(XmlNode node)
        {

            ProgramBean programBean = new ProgramBean();

            fillObjectFromXMLNode(node, programBean);
            return programBean;
        }

        public ArrayList getAllPrograms()
        {
            ArrayList programList = new ArrayList();
            XmlNodeList xmlProgramNodeList = xmlPrograms.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlProgramNodeList)
            {
                programList.Add(fillProgramFromNode(node));
            }

            return programList;

        }
        public void addProgram(ProgramBean programBean)
        {
            Logger.getInstance().add("Add program to XML. (path: " + programBean.Path2exe + ")");
            XmlNode node = xmlPrograms.DocumentElement.AppendChild(xmlPrograms.CreateElement("program"));
            updateXMLNode(node, programBean);
            this.saveAndReloadProgramsXML();
        }

        public void deleteProgram(ProgramBean programBean)
        {
            Logger.getInstance().add("Delete program from XML. (path: " + programBean.Path2exe + ")");
            XmlNodeList xmlNodeProgramList = xmlPrograms.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlNodeProgramList)
            {
                if (node[uidField].InnerText.Equals(programBean.Uid))
                {
                    node.ParentNode.RemoveChild(node);
                    break;
                }
            }
            this.saveAndReloadProgramsXML();
        }
        public void updateProgram(ProgramBean programBean)
        {
            Logger.getInstance().add("Update program in XML. (uid: " + programBean.Uid + ")");
            XmlNodeList xmlNodeProgramList = xmlPrograms.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlNodeProgramList)
            {
                if (node[uidField].InnerText.Equals(programBean.Uid))
                {
                    updateXMLNode(node, programBean);
                    break;
                }
            }
            this.saveAndReloadProgramsXML();
        }
        public ProgramBean getProgramByUid(string uid)
        {
            Logger.getInstance().add("Get program by uid from XML. (uid: " + uid + ")");
            ProgramBean programBean = null;
            XmlNodeList xmlNodeProgramList = xmlPrograms.DocumentElement.ChildNodes;
            foreach (XmlNode node in xmlNodeProgramList)
            {
                if (node[uidField].InnerText.Equals(uid))
                {
                    programBean = fillProgramFromNode(node);
                    break;
                }
            }
            return programBean;
        }

        private void saveAndReloadOwnersXML()
        {
            Logger.getInstance().add("Save and reload owners XML file");
            // The save happens before the reload, so the reload reads back what was just written.
            xmlOwners.Save(ownersDataXMLFileName);
            xmlOwners.RemoveAll();
            this.reloadOwnersXML();
        }
        private void saveAndReloadProgramsXML()
        {
            Logger.getInstance().add("Save and reload programs XML file");
            xmlPrograms.Save(programsDataXMLFileName);
            xmlPrograms.RemoveAll();
            this.reloadProgramsXML();
        }

        private void reloadProgramsXML()
        {
            Logger.getInstance().add("Reload programs XML file");
            xmlPrograms = new XmlDocument();
            // With no resolver, Load fetches no external resources such as DTDs while parsing the
            // file.
            xmlPrograms.XmlResolver = null;
            xmlPrograms.Load(programsDataXMLFileName);
        }
        private void reloadOwnersXML()
        {
            Logger.getInstance().add("Reload owners XML file");
            xmlOwners = new XmlDocument();
            xmlOwners.XmlResolver = null;
            xmlOwners.Load(ownersDataXMLFileName);
        }
        private static void createXMLFile(string fileName)
        {
            Logger.getInstance().add("Create XML file");
            XmlDocument tempXML = new XmlDocument();
            // Readers use DocumentElement whatever its name, so the root name only has to be a
            // valid element name.
            tempXML.AppendChild(tempXML.CreateElement("lsdsl"));
            tempXML.Save(fileName);
        }

        public ConfigBean loadConfig()
        {
            // The config is read from disk on every call and not cached, so it reflects the last
            // saveConfig.
            XmlDocument tempXML = new XmlDocument();
            tempXML.XmlResolver = null;
            tempXML.Load(configXMLFileName);
            ConfigBean bean = new ConfigBean();
            fillObjectFromXMLNode(tempXML.DocumentElement, bean);
            Logger.getInstance().add("Load config XML file...finish");
            return bean;
        }

        public void saveConfig(ConfigBean bean)
        {
            Logger.getInstance().add("Save config XML file...");
            // The whole config file is rebuilt from the bean's fields, and empty-valued fields are
            // left out of it.
            XmlDocument tempXML = new XmlDocument();
            tempXML.AppendChild(tempXML.CreateElement("lsdsl"));
            XmlNode node = tempXML.DocumentElement;
            updateXMLNode(node, bean);
            tempXML.Save(configXMLFileName);
            Logger.getInstance().add("Save config XML file finish");

        }

        public bool isConfigXMLExist()
        {
            return File.Exists(configXMLFileName);
        }

    }
}
