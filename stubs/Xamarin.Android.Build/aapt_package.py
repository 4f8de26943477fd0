#!/usr/bin/env python3
"""Stand-in for Xamarin.Android's resource build step, which is not on this machine: it packages
002_DorraVexDroid/Resources with Debian's aapt (android-framework-res) and, run as a program,
writes the `Resource` class the Droid code reads (Resource.designer.cs) from aapt's R.

    python3 aapt_package.py <Droid project folder> <framework-res.apk> <Resource.designer.cs> <namespace>

.ci/android-resources imports package() for its check."""
import glob, os, re, shutil, subprocess, sys, tempfile

# Xamarin's Resource.<Type> names and R's types; R.style has "_" for ".".
TYPES = {'Layout': 'layout', 'Id': 'id', 'Drawable': 'drawable', 'Color': 'color', 'Style': 'style',
         'Font': 'font', 'Menu': 'menu', 'Dimension': 'dimen', 'String': 'string', 'Array': 'array',
         'Mipmap': 'mipmap', 'Attribute': 'attr', 'Animation': 'anim', 'Animator': 'animator', 'Xml': 'xml',
         'Raw': 'raw', 'Boolean': 'bool', 'Integer': 'integer', 'Plurals': 'plurals', 'Styleable': 'styleable'}


def package(droid, framework, workdir):
    """Packages the resources in a copy under workdir; gives (xml texts of the copy, values text,
    R.java's text), or raises RuntimeError with aapt's output."""
    res, manifest = os.path.join(droid, 'Resources'), os.path.join(droid, 'Properties', 'AndroidManifest.xml')
    copy, out = os.path.join(workdir, 'res'), os.path.join(workdir, 'gen')
    # Xamarin keeps a file name as the code spells it and lowercases it for the packager.
    for path in glob.glob(os.path.join(res, '*', '*')):
        folder, name = os.path.split(os.path.relpath(path, res))
        os.makedirs(os.path.join(copy, folder), exist_ok=True)
        shutil.copy(path, os.path.join(copy, folder, name.lower()))
    xml = {p: open(p, encoding='utf-8').read() for p in glob.glob(os.path.join(copy, '*', '*.xml'))}
    values = ''.join(t for p, t in xml.items() if '/values' in p)

    # The AndroidX, Material and MvvmCross packages bring their own resources, which are not on
    # this machine: their attributes (app:menu, local:MvxBind) and the styles the app's styles
    # extend are declared empty here, in the copy only.
    attrs, styles = set(), set()
    for text in xml.values():
        for prefix in re.findall(r'xmlns:(\w+)="http://schemas.android.com/apk/res-auto"', text):
            attrs |= set(re.findall(r'\b%s:(\w+)=' % prefix, text))
    defined = set(re.findall(r'<style\s+name="([^"]+)"', values))
    for m in re.finditer(r'<style\s+name="([^"]+)"(?:\s+parent="([^"]*)")?', values):
        name, parent = m.groups()
        if parent is None and '.' in name:
            parent = name.rsplit('.', 1)[0]
        if parent and not parent.startswith(('android:', '@android:')) and parent.replace('@style/', '') not in defined:
            styles.add(parent.replace('@style/', ''))
    attrs -= set(re.findall(r'<attr\s+name="(\w+)"', values))
    with open(os.path.join(copy, 'values', 'zz_library_stand_ins.xml'), 'w') as fh:
        fh.write('<resources>%s%s</resources>\n' % (''.join('<attr name="%s"/>' % a for a in sorted(attrs)),
                                                   ''.join('<style name="%s" parent=""/>' % s for s in sorted(styles))))

    os.makedirs(out)
    run = subprocess.run(['aapt', 'package', '-f', '-m', '-M', manifest, '-S', copy, '-I', framework, '-J', out],
                         capture_output=True, text=True)
    if run.returncode != 0:
        raise RuntimeError('aapt failed:\n' + run.stdout + run.stderr)
    return xml, values, open(glob.glob(os.path.join(out, '**', 'R.java'), recursive=True)[0]).read()


def r_classes(r_java):
    """R.java's nested classes: {type: [(name, value)]}, styleable arrays left out."""
    return {kind: [(n, int(v, 16)) for n, v in re.findall(r'public static final int (\w+)=(0x[0-9a-f]+);', body)]
            for kind, body in re.findall(r'public static final class (\w+) \{(.*?)\n    \}', r_java, re.S)}


def designer(droid, r_java, namespace):
    # A file resource keeps its file name's case, as Xamarin spells it; values keep R's names.
    files = {}
    for path in glob.glob(os.path.join(droid, 'Resources', '*', '*')):
        folder, name = os.path.split(os.path.relpath(path, os.path.join(droid, 'Resources')))
        files[(folder.split('-')[0], name.split('.')[0].lower())] = name.split('.')[0]
    lines = ['// Generated at build time from aapt\'s R (stubs/Xamarin.Android.Build); not committed.',
             'namespace %s' % namespace, '{', '    public partial class Resource', '    {']
    classes = r_classes(r_java)
    for xamarin, kind in TYPES.items():
        fields = classes.get(kind)
        if not fields:
            continue
        lines += ['        public partial class %s' % xamarin, '        {']
        lines += ['            public const int %s = %d;' % (files.get((kind, n), n), v) for n, v in fields]
        lines += ['        }']
    lines += ['    }', '}', '']
    return '\n'.join(lines)


if __name__ == '__main__':
    droid, framework, target, namespace = sys.argv[1:5]
    with tempfile.TemporaryDirectory() as tmp:
        try:
            _, _, r_java = package(droid, framework, tmp)
        except RuntimeError as e:
            sys.exit(str(e))
    os.makedirs(os.path.dirname(os.path.abspath(target)), exist_ok=True)
    with open(target, 'w') as fh:
        fh.write(designer(droid, r_java, namespace))
