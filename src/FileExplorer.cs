/*
 * Fills a TreeView with the file system for the report viewer. CreateTree adds the drives (under
 * Mono the root) as nodes; EnumerateDirectory fills a node with its folders and files when it is
 * expanded. A folder not yet read holds one child with empty text, and file nodes carry the Tag
 * "File".
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FileExplorer_TreeView
{
    public class FileExplorer
    {
        public void CreateTree(TreeView treeView)
        {
            foreach (string Drive in Directory.GetLogicalDrives())
            {
                // Under Mono the root "/" has empty text, so that FullPath, joined with
                // backslashes, gives paths such as "\root\Reports" that MONO_IOMAP reads.
                TreeNode Node = new TreeNode(Drive.TrimEnd('/'));
                Node.Nodes.Add("");
                treeView.Nodes.Add(Node);
            }
        }

        public void EnumerateDirectory(TreeNode parentNode)
        {
            parentNode.Nodes.Clear();
            try
            {
                // the trailing separator lets the empty Mono root read as "/"
                DirectoryInfo Folder = new DirectoryInfo(parentNode.FullPath + Path.DirectorySeparatorChar);
                foreach (DirectoryInfo SubFolder in Folder.GetDirectories())
                {
                    TreeNode Node = new TreeNode(SubFolder.Name);
                    Node.Nodes.Add("");
                    parentNode.Nodes.Add(Node);
                }
                foreach (FileInfo File in Folder.GetFiles())
                {
                    TreeNode Node = new TreeNode(File.Name);
                    Node.Tag = "File";
                    parentNode.Nodes.Add(Node);
                }
            }
            catch (Exception)
            {
                // a folder that can't be read stays empty
            }
        }
    }
}
